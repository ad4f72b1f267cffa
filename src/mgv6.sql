CREATE TABLE IF NOT EXISTS versao (versao text);
DELETE FROM versao;
INSERT INTO versao VALUES ('1.6.222');
CREATE TABLE IF NOT EXISTS usuario (codigo serial PRIMARY KEY, nome text UNIQUE, senha text, trocar_senha boolean);
INSERT INTO usuario (nome, senha, trocar_senha) VALUES ('admin', 'admin', true) ON CONFLICT DO NOTHING;

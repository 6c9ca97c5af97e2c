#!/bin/bash
# Stand-in for: the Windows certificate store holding a company's A1 (ICP-Brasil e-CNPJ)
# certificate: makes a self-signed test certificate with the ICP-Brasil CNPJ field and
# puts it into Mono's CurrentUser store (~/.config/.mono) via certmgr.
# Prints only the certificate's SHA-1 thumbprint (upper-case hex, no colons) on stdout.
set -e
SENHA=teste
CNPJ=12345678000195
DIR=$(mktemp -d)
trap 'rm -rf "$DIR"' EXIT
cd "$DIR"

cat > ext.cnf <<EOF
[req]
distinguished_name = dn
[dn]
[ext]
subjectAltName = @alt
keyUsage = digitalSignature,keyEncipherment
extendedKeyUsage = clientAuth
[alt]
otherName.1 = 2.16.76.1.3.3;FORMAT:ASCII,OCTETSTRING:$CNPJ
EOF

openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 365 -config ext.cnf -extensions ext \
  -subj "/C=BR/O=ICP-Brasil/CN=EMPRESA TESTE LTDA:$CNPJ" -keyout key.pem -out cert.pem 2>/dev/null
# Mono only reads PKCS#12 with SHA-1 MAC and 3DES (OpenSSL 3 defaults are SHA-256/AES).
openssl pkcs12 -export -in cert.pem -inkey key.pem -passout pass:$SENHA -out cert.pfx \
  -macalg sha1 -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES
openssl x509 -in cert.pem -outform DER -out cert.cer

# certmgr may ask for confirmation; answer yes and keep its chatter off stdout.
yes | certmgr -add -c My cert.cer >&2
yes | certmgr -importKey -c -p $SENHA My cert.pfx >&2
yes | certmgr -add -c Trust cert.cer >&2

openssl x509 -in cert.pem -noout -fingerprint -sha1 | sed 's/.*=//; s/://g' | tr a-f A-F

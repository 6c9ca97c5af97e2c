#!/bin/bash
# Stand-in for: the Windows certificate store holding a company's A1 (ICP-Brasil e-CNPJ)
# certificate and the CA chain that the machine trusts: makes a test CA (its own subject each
# run) and issues from it a test certificate with the ICP-Brasil CNPJ field. Puts the
# certificate with its key into Mono's CurrentUser My store (~/.config/.mono) via certmgr, and
# makes Mono trust the CA: the CA and a CRL of it in the Trust store, and the CA as
# <hash>.0 in ~/.config/.mono/new-certs/Trust.
# Prints only the certificate's SHA-1 thumbprint (upper-case hex, no colons) on stdout.
set -e
SENHA=teste
CNPJ=12345678000195
DIR=$(mktemp -d)
trap 'rm -rf "$DIR"' EXIT
cd "$DIR"

cat > ext.cnf <<FIM
[req]
distinguished_name = dn
[dn]
[ca]
default_ca = ac
[ac]
database = index.txt
default_md = sha256
default_crl_days = 365
[ac_ext]
basicConstraints = critical,CA:TRUE
keyUsage = critical,keyCertSign,cRLSign
subjectKeyIdentifier = hash
[crl_ext]
authorityKeyIdentifier = keyid:always
[ext]
basicConstraints = CA:FALSE
subjectAltName = @alt
keyUsage = digitalSignature,keyEncipherment
extendedKeyUsage = clientAuth
subjectKeyIdentifier = hash
authorityKeyIdentifier = keyid
[alt]
otherName.1 = 2.16.76.1.3.3;FORMAT:ASCII,OCTETSTRING:$CNPJ
FIM
touch index.txt

# A new CA subject each run, so that a chain never picks another run's CA key.
openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 365 -config ext.cnf -extensions ac_ext \
  -subj "/C=BR/O=ICP-Brasil/CN=AC TESTE $(openssl rand -hex 8)" -keyout ca.key -out ca.pem 2>/dev/null
# Mono drops a stored key whose d, dP, dQ or qInv starts with a zero byte: make keys until none is a byte short.
until openssl genrsa -traditional -out key.pem 2048 2>/dev/null &&
  [ "$(openssl asn1parse -in key.pem | awk -F: '/INTEGER/{printf "%d ", length($NF)/2}')" = "1 256 3 256 128 128 128 128 128 " ]
do :; done
openssl req -new -key key.pem -config ext.cnf \
  -subj "/C=BR/O=ICP-Brasil/CN=EMPRESA TESTE LTDA:$CNPJ" -out cert.csr 2>/dev/null
openssl x509 -req -in cert.csr -CA ca.pem -CAkey ca.key -set_serial 0x$(openssl rand -hex 8) -sha256 \
  -days 365 -extfile ext.cnf -extensions ext -out cert.pem 2>/dev/null
openssl ca -gencrl -config ext.cnf -keyfile ca.key -cert ca.pem -crlexts crl_ext -out ca.crl.pem 2>/dev/null
# Mono only reads PKCS#12 with SHA-1 MAC and 3DES (OpenSSL 3 defaults are SHA-256/AES).
openssl pkcs12 -export -in cert.pem -inkey key.pem -passout pass:$SENHA -out cert.pfx \
  -macalg sha1 -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES
openssl x509 -in cert.pem -outform DER -out cert.cer
openssl x509 -in ca.pem -outform DER -out ca.cer
openssl crl -in ca.crl.pem -outform DER -out ca.crl

# certmgr may ask for confirmation; answer yes and keep its chatter off stdout.
yes | certmgr -add -c My cert.cer >&2
yes | certmgr -importKey -c -p $SENHA My cert.pfx >&2
yes | certmgr -add -c Trust ca.cer >&2
yes | certmgr -add -crl Trust ca.crl >&2
# Mono verifies a certificate (X509Certificate2.Verify, Find with validOnly) against this directory.
CONFIANCA=~/.config/.mono/new-certs/Trust
mkdir -p "$CONFIANCA"
cp ca.pem "$CONFIANCA/$(openssl x509 -in ca.pem -noout -hash).0"

openssl x509 -in cert.pem -noout -fingerprint -sha1 | sed 's/.*=//; s/://g' | tr a-f A-F

#!/usr/bin/env bash
# Makes the SMTP stand-in's certificate for localhost and 127.0.0.1 (localhost.pfx beside this
# script) and adds it to the machine's trusted certificates and to Mono's, so that SmtpClient's
# STARTTLS accepts it. Needs root.
set -euo pipefail
cd "$(dirname "$0")"
openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" \
  -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" -keyout localhost.key -out localhost.crt 2>/dev/null
openssl pkcs12 -export -passout pass: -inkey localhost.key -in localhost.crt -out localhost.pfx
cp localhost.crt /usr/local/share/ca-certificates/smtp-stand-in-localhost.crt
update-ca-certificates >/dev/null
cert-sync --quiet /etc/ssl/certs/ca-certificates.crt

#!/usr/bin/env python3
"""Stand-in for the tax authorities' and the cities' web services (SEFAZ NF-e, NFC-e, CT-e, MDF-e,
the national DF-e environment, eSocial, EFD-Reinf SOAP and REST, and the NFS-e services of SmarAPD,
ABRASF and Bauru). Those servers are not rebuilt: this one listens on 127.0.0.1 and answers every
call with what it received, so that the program's clients can be run end to end on this machine.

    python3 stubs/fisco_standin.py PORT

SOAP 1.1 or 1.2, answered in the version of the call. The reply element follows the service's own
convention: nfeResultMsg (NF-e 4.00), <operation>Result (the other *DadosMsg services),
<operation>Response with <operation>Result, or with the ...Resposta of an ABRASF ...Envio, and
<X>Response/outputXML for an ABRASF 2.03 <X>Request. Its content is a <retStandIn> with the
operation, each header field (cUF, versaoDados), each parameter and the message received; as
elements when the call carried XML elements, otherwise as text.
REST (Reinf): POST /recepcao/lotes, GET /consulta/lotes/{protocol} and GET /consulta/reciboevento/...
answer a <retStandIn> with the method, the route and the body received.
"""
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SOAP11 = "http://schemas.xmlsoap.org/soap/envelope/"
SOAP12 = "http://www.w3.org/2003/05/soap-envelope"


def split(tag):
    ns, _, name = tag[1:].partition("}") if tag.startswith("{") else ("", "", tag)
    return ns, name


def qname(ns, name):
    return "{%s}%s" % (ns, name) if ns else name


def report(operation, header_fields, params, message):
    ret = ET.Element("retStandIn")
    ET.SubElement(ret, "operacao").text = operation
    for name, value in header_fields:
        ET.SubElement(ret, name).text = value
    for name, value in params:
        ET.SubElement(ret, "parametro", nome=name).text = value
    msg = ET.SubElement(ret, "mensagem")
    if isinstance(message, str):
        msg.text = message
    else:
        msg.extend(message)
    return ret


def fill(target, ret, as_elements):
    if as_elements:
        target.append(ret)
    else:
        target.text = ET.tostring(ret, encoding="unicode")


def soap_reply(envelope, action):
    soap_ns = split(envelope.tag)[0]
    header = envelope.find("{%s}Header" % soap_ns)
    body = envelope.find("{%s}Body" % soap_ns)
    call = body[0]
    ns, name = split(call.tag)
    operation = action.strip('"').rstrip("/").split("/")[-1] if action.strip('"') else name
    header_fields = [(split(f.tag)[1], f.text or "") for h in (header if header is not None else []) for f in h]

    if name.endswith("DadosMsg"):
        as_elements = len(call) > 0
        ret = report(operation, header_fields, [], list(call) if as_elements else call.text or "")
        result_name = "nfeResultMsg" if name == "nfeDadosMsg" and ns.endswith("4") else operation + "Result"
        result = ET.Element(qname(ns, result_name))
        fill(result, ret, as_elements)
        return soap_ns, result

    xml_params = [p for p in call if len(p) > 0]
    params = [(split(p.tag)[1], p.text or "") for p in call if len(p) == 0]
    message = [e for p in xml_params for e in p]
    as_elements = len(xml_params) > 0
    ret = report(operation, header_fields, params, message)
    if name.endswith("Request"):
        response = ET.Element(qname(ns, name[:-len("Request")] + "Response"))
        fill(ET.SubElement(response, "outputXML"), ret, False)
        return soap_ns, response
    response = ET.Element(qname(ns, name + "Response"))
    abrasf = [p for p in xml_params if split(p.tag)[1].endswith("Envio")]
    if abrasf:
        p_ns, p_name = split(abrasf[0].tag)
        result = ET.SubElement(response, qname(p_ns, p_name[:-len("Envio")] + "Resposta"))
    else:
        result = ET.SubElement(response, qname(ns, name + "Result"))
    fill(result, ret, as_elements)
    return soap_ns, response


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, status, content_type, payload):
        data = payload.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def rest(self, body):
        if "/recepcao/lotes" not in self.path and "/consulta/" not in self.path:
            return self.answer(404, "application/xml", "<erro>rota desconhecida %s</erro>" % self.path)
        ret = ET.Element("retStandIn")
        ET.SubElement(ret, "metodo").text = self.command
        ET.SubElement(ret, "rota").text = self.path
        msg = ET.SubElement(ret, "mensagem")
        try:
            msg.append(ET.fromstring(body))
        except ET.ParseError:
            msg.text = body
        self.answer(200, "application/xml", ET.tostring(ret, encoding="unicode"))

    def do_GET(self):
        self.rest("")

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", "0"))).decode("utf-8")
        content_type = self.headers.get("Content-Type", "")
        if "soap" not in content_type and "text/xml" not in content_type:
            return self.rest(body)
        action = self.headers.get("SOAPAction", "")
        if "action=" in content_type:
            action = content_type.split("action=", 1)[1].split(";")[0]
        soap_ns, content = soap_reply(ET.fromstring(body), action)
        envelope = ET.Element("{%s}Envelope" % soap_ns)
        ET.SubElement(envelope, "{%s}Body" % soap_ns).append(content)
        kind = "application/soap+xml" if soap_ns == SOAP12 else "text/xml"
        self.answer(200, kind + "; charset=utf-8", ET.tostring(envelope, encoding="unicode"))


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()

<?xml version="1.0" encoding="utf-8"?>
<!-- Report page of the structured-text logic: one line each, indented by its tabs -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:st="http://schemas.example/ReportConfig/StructuredFile.xsd">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/">
    <html><body>
      <h1>Logic</h1>
      <xsl:for-each select="st:ST/st:Line">
        <div style="font-family: monospace; margin-left: {@tabs * 2}em"><xsl:value-of select="." /></div>
      </xsl:for-each>
    </body></html>
  </xsl:template>
</xsl:stylesheet>

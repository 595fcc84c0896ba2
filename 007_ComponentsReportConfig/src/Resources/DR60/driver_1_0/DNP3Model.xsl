<?xml version="1.0" encoding="utf-8"?>
<!-- Report page of the DNP3 configuration: every setting as a path and its value -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/">
    <html><body>
      <h1>DNP3</h1>
      <table border="1">
        <xsl:for-each select="//@*">
          <tr>
            <td><xsl:for-each select="ancestor::*"><xsl:value-of select="local-name()" />/</xsl:for-each><xsl:value-of select="local-name()" /></td>
            <td><xsl:value-of select="." /></td>
          </tr>
        </xsl:for-each>
      </table>
    </body></html>
  </xsl:template>
</xsl:stylesheet>

<?xml version="1.0" encoding="utf-8"?>
<!-- Report page of an SCL configuration: each logical device with its nodes and data values -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:scl="http://www.iec.ch/61850/2003/SCL">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/">
    <html><body>
      <h1>Configuration <xsl:value-of select="scl:SCL/scl:IED/@name" /></h1>
      <xsl:for-each select="//scl:LDevice">
        <h2><xsl:value-of select="@inst" /></h2>
        <table border="1">
          <xsl:for-each select="scl:LN0|scl:LN">
            <xsl:variable name="ln" select="concat(@prefix, @lnClass, @inst)" />
            <xsl:for-each select=".//scl:DAI[scl:Val]">
              <tr>
                <td><xsl:value-of select="$ln" /></td>
                <td><xsl:for-each select="ancestor::scl:DOI|ancestor::scl:SDI"><xsl:value-of select="@name" />.</xsl:for-each><xsl:value-of select="@name" /></td>
                <td><xsl:value-of select="scl:Val" /></td>
              </tr>
            </xsl:for-each>
          </xsl:for-each>
        </table>
      </xsl:for-each>
    </body></html>
  </xsl:template>
</xsl:stylesheet>

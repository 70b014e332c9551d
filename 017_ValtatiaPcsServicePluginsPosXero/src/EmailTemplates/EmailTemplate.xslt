<?xml version="1.0" encoding="utf-8"?>
<!-- The upload report mail: the counts of the run, then each batch (invoice or credit note) with its
     errors, then the sales and shifts that failed. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />
  <xsl:template match="/Report">
    <html>
      <head>
        <title>POS sales upload to Xero</title>
      </head>
      <body>
        <h2>POS sales upload to Xero, <xsl:value-of select="StartDate" /> to <xsl:value-of select="EndDate" /></h2>
        <xsl:if test="WasFatal = 'true'">
          <p><b>The upload was aborted.</b></p>
        </xsl:if>
        <table border="1" cellpadding="4">
          <tr><th></th><th>Succeeded</th><th>Failed</th></tr>
          <tr><td>Sales</td><td><xsl:value-of select="SaleSuccessCount" /></td><td><xsl:value-of select="SaleFailedCount" /></td></tr>
          <tr><td>Shifts</td><td><xsl:value-of select="ShiftSuccessCount" /></td><td><xsl:value-of select="ShiftFailedCount" /></td></tr>
          <tr><td>Batches</td><td><xsl:value-of select="BatchSuccessCount" /></td><td><xsl:value-of select="BatchFailedCount" /></td></tr>
        </table>
        <h3>Batches</h3>
        <xsl:for-each select="UploadBatches/Batch">
          <p>
            <xsl:value-of select="Type" />&#160;<xsl:value-of select="Name" />:
            <xsl:value-of select="SaleSuccessCount + ShiftSuccessCount" /> uploaded, <xsl:value-of select="SaleFailedCount + ShiftFailedCount" /> failed
          </p>
          <xsl:if test="Errors/Error">
            <ul>
              <xsl:for-each select="Errors/Error"><li><xsl:value-of select="." /></li></xsl:for-each>
            </ul>
          </xsl:if>
        </xsl:for-each>
        <xsl:if test="Sales/Sale[Success = 'false'] | Shifts/Shift[Success = 'false']">
          <h3>Not uploaded</h3>
          <ul>
            <xsl:for-each select="Sales/Sale[Success = 'false']"><li>Sale <xsl:value-of select="ID" /> (<xsl:value-of select="Date" />): <xsl:value-of select="UploadError" /></li></xsl:for-each>
            <xsl:for-each select="Shifts/Shift[Success = 'false']"><li>Shift <xsl:value-of select="ID" /> (<xsl:value-of select="OpenDate" />): <xsl:value-of select="UploadError" /></li></xsl:for-each>
          </ul>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>

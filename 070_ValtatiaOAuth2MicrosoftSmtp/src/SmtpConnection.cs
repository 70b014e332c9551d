/*
 * Opens a TCP connection to an SMTP host and exchanges CRLF-terminated text lines over it, with an
 * optional switch to TLS partway through the session. The constructor connects and builds a reader
 * and writer over the plain network stream. NegotiateSsl or its async twin wraps that same stream
 * in an SslStream and swaps in a new reader and writer, so every later line goes through TLS.
 * ReadLines gathers a multi-line reply, and Dispose releases everything from the text layer down
 * to the socket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.OAuth2.Microsoft.Smtp
{
    public class SmtpConnection : IDisposable
    {
        /// <summary>
        /// Fields
        /// </summary>
        private string m_strHost;
        /// <summary>
        /// Kept so that the reader and writer rebuilt after TLS negotiation use the same encoding
        /// as the first pair.
        /// </summary>
        private Encoding m_eEncoding;

        private TcpClient m_tcClient;
        private NetworkStream m_nsStream;
        /// <summary>
        /// Stays null until NegotiateSsl or NegotiateSslAsync runs, so Dispose has to check it
        /// before closing it.
        /// </summary>
        private SslStream m_ssStream;

        private TextWriter m_twWriter;
        private TextReader m_trReader;

        private bool m_blnIsUsingSSL;
        private bool m_blnDisposed;

        /// <summary>
        /// IsUsingSSL
        /// </summary>
        public bool IsUsingSSL
        {
            get { return this.m_blnIsUsingSSL; }
        }

        /// <summary>
        /// Constructors
        /// </summary>
        public SmtpConnection(string strHost, int intPort, Encoding eEncoding, int intTimeout)
        {
            this.m_strHost = strHost;
            this.m_eEncoding = eEncoding;

            // TcpClient connects inside its constructor, so an unreachable host or port throws
            // from this constructor and no object is created.
            this.m_tcClient = new TcpClient(strHost, intPort);

            this.m_nsStream = this.m_tcClient.GetStream();
            // The timeout is in milliseconds and is set on the network stream, which stays the
            // bottom layer even after TLS wraps it.
            this.m_nsStream.ReadTimeout = intTimeout;
            this.m_nsStream.WriteTimeout = intTimeout;

            // leaveOpen is true, so disposing this writer, as NegotiateSsl does, leaves the
            // network stream open for the SslStream.
            this.m_twWriter = new StreamWriter(this.m_nsStream, eEncoding, 1, true);
            this.m_trReader = new StreamReader(this.m_nsStream, eEncoding, false, 1, true);

            // SMTP lines must end in CR LF whatever the platform's default line ending is.
            this.m_twWriter.NewLine = "\r\n";
        }

        /// <summary>
        /// Methods
        /// </summary>
        public void NegotiateSsl(X509CertificateCollection xccClientCertificates)
        {
            // Open new SSL stream
            this.m_ssStream = new SslStream(this.m_nsStream, true);
            // The host name given to the constructor is checked against the server certificate,
            // and the last argument turns on revocation checking. On failure the exception is
            // thrown before the reader and writer are replaced.
            this.m_ssStream.AuthenticateAsClient(this.m_strHost,
                                                 xccClientCertificates,
                                                 SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12,
                                                 true);

            // Dispose reader and writer
            if (this.m_twWriter != null)
            {
                // The plain-stream writer and reader are dropped so that no later line can go
                // around the TLS layer.
                this.m_twWriter.Dispose();
            }

            if (this.m_trReader != null)
            {
                this.m_trReader.Dispose();
            }

            // Reinitialize those with new SSL stream
            this.m_twWriter = new StreamWriter(this.m_ssStream, this.m_eEncoding, 1, true);
            this.m_trReader = new StreamReader(this.m_ssStream, this.m_eEncoding, false, 1, true);

            this.m_twWriter.NewLine = "\r\n";
        }

        public async Task NegotiateSslAsync(X509CertificateCollection xccClientCertificates)
        {
            // Open new SSL stream
            this.m_ssStream = new SslStream(this.m_nsStream, true);
            await this.m_ssStream.AuthenticateAsClientAsync(this.m_strHost,
                                                     xccClientCertificates,
                                                     SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12,
                                                     true);

            // Dispose reader and writer
            if (this.m_twWriter != null)
            {
                this.m_twWriter.Dispose();
            }

            if (this.m_trReader != null)
            {
                this.m_trReader.Dispose();
            }

            // Reinitialize those with new SSL stream
            this.m_twWriter = new StreamWriter(this.m_ssStream, this.m_eEncoding, 1, true);
            this.m_trReader = new StreamReader(this.m_ssStream, this.m_eEncoding, false, 1, true);

            this.m_twWriter.NewLine = "\r\n";
        }

        public void WriteLine(string strLine)
        {
            // The flush sends the command right away, so the reply read next belongs to it.
            this.m_twWriter.WriteLine(strLine);
            this.m_twWriter.Flush();
        }

        public async Task WriteLineAsync(string strLine)
        {
            await this.m_twWriter.WriteLineAsync(strLine);
            await this.m_twWriter.FlushAsync();
        }

        public string ReadLine()
        {
            // Gives back a single line, with no grouping of multi-line replies.
            return this.m_trReader.ReadLine();
        }

        public Task<string> ReadLineAsync()
        {
            return this.m_trReader.ReadLineAsync();
        }

        public List<string> ReadLines()
        {
            var aResponse = new List<string>();
            string strLine;

            // Read all lines from response
            // Response continues until line with response code and space is found
            // For example "200 ", but "200-" is not last line
            do
            {
                // A reply such as "250-SIZE" followed by "250 OK" takes two passes: the first line
                // has '-' at index 3, so the loop goes on, and the second has a space there, so it
                // ends. Lines shorter than four characters never end the loop.
                strLine = this.m_trReader.ReadLine();
                aResponse.Add(strLine);
            } while (strLine.Length < 4 || strLine[3] != ' ');

            return aResponse;
        }

        public async Task<List<string>> ReadLinesAsync()
        {
            var aResponse = new List<string>();
            string strLine;

            // Read all lines from response
            // Response continues until line with response code and space is found
            // For example "200 ", but "200-" is not last line
            do
            {
                strLine = await this.m_trReader.ReadLineAsync();
                aResponse.Add(strLine);
            } while (strLine.Length < 4 || strLine[3] != ' ');

            return aResponse;
        }

        /// <summary>
        /// Layers close from the outside in: the text reader and writer, then TLS, then the network
        /// stream, and last the socket. Fields are set to null, so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.m_blnDisposed)
            {
                if (disposing)
                {
                    if (this.m_twWriter != null)
                    {
                        this.m_twWriter.Dispose();
                        this.m_twWriter = null;
                    }

                    if (this.m_trReader != null)
                    {
                        this.m_trReader.Dispose();
                        this.m_trReader = null;
                    }

                    if (this.m_ssStream != null)
                    {
                        this.m_ssStream.Close();
                        this.m_ssStream.Dispose();
                        this.m_ssStream = null;
                    }

                    if (this.m_nsStream != null)
                    {
                        this.m_nsStream.Dispose();
                        this.m_nsStream = null;
                    }

                    if (this.m_tcClient != null)
                    {
                        this.m_tcClient.Close();
                        this.m_tcClient.Dispose();
                        this.m_tcClient = null;
                    }
                }
            }

            this.m_blnDisposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            // There is no finalizer work left once the resources are released.
            GC.SuppressFinalize(this);
        }
    }
}

// Stand-in for the spam check web service that the preview's spam report calls
// (welnoRen.Model.SpamChecker.SpamCheckerService, its address in the model's settings): GetReport
// hands the message to SpamAssassin (spamc, against the spamd that start.sh runs on SPAMD_PORT)
// and answers with its score, its threshold and the rules that hit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace SpamChecker
{
    [WebService(Namespace = "http://www.welnoren.example/SpamCheckerWebService")]
    public class SpamCheckerService : WebService
    {
        /// <summary>
        /// The report of SpamAssassin on a message (its MIME source, one character a byte). The
        /// report's language is spamd's own.
        /// </summary>
        [WebMethod]
        public ReportResult GetReport(string mime, string language)
        {
            string port = Environment.GetEnvironmentVariable("SPAMD_PORT") ?? "783";
            ProcessStartInfo start = new ProcessStartInfo("spamc", "-x -R -p " + port)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            string report, error;
            int exitCode;
            try
            {
                using (Process spamc = Process.Start(start))
                {
                    byte[] message = Encoding.GetEncoding(28591).GetBytes(mime ?? string.Empty);
                    spamc.StandardInput.BaseStream.Write(message, 0, message.Length);
                    spamc.StandardInput.Close();
                    report = spamc.StandardOutput.ReadToEnd();
                    error = spamc.StandardError.ReadToEnd();
                    spamc.WaitForExit();
                    exitCode = spamc.ExitCode;
                }
            }
            catch (Exception e)
            {
                throw Fault("SpamAssassin's spamc can't be run: " + e.Message);
            }
            Match total = Regex.Match(report, @"^\s*(-?[\d.]+)/(-?[\d.]+)");
            if (exitCode > 1 || !total.Success)
                throw Fault(string.Format("SpamAssassin's spamd does not answer on port {0} ({1})", port, (error + report).Trim()));

            ReportResult result = new ReportResult();
            result.Score = decimal.Parse(total.Groups[1].Value, CultureInfo.InvariantCulture);
            result.Threshold = decimal.Parse(total.Groups[2].Value, CultureInfo.InvariantCulture);
            result.IsSpam = result.Score >= result.Threshold;
            result.DetailedScores = Scores(report);
            return result;
        }

        /// <summary>
        /// The rules of the report's table ("pts rule name description"), whose long descriptions
        /// go on over indented lines.
        /// </summary>
        private static Score[] Scores(string report)
        {
            List<Score> scores = new List<Score>();
            bool table = false;
            foreach (string line in report.Split('\n'))
            {
                if (!table)
                {
                    table = line.StartsWith("----");
                    continue;
                }
                Match rule = Regex.Match(line, @"^\s*(-?\d+(?:\.\d+)?)\s+(\S+)\s*(.*)$");
                if (rule.Success)
                    scores.Add(new Score
                    {
                        Weight = decimal.Parse(rule.Groups[1].Value, CultureInfo.InvariantCulture),
                        Symbol = rule.Groups[2].Value,
                        Text = rule.Groups[3].Value.Trim()
                    });
                else if (line.Trim().Length > 0 && scores.Count > 0)
                    scores[scores.Count - 1].Text += " " + line.Trim();
            }
            return scores.ToArray();
        }

        /// <summary>
        /// A fault whose detail tells what went wrong, as the preview shows it.
        /// </summary>
        private SoapException Fault(string message)
        {
            XmlDocument document = new XmlDocument();
            XmlNode detail = document.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            detail.InnerText = message;
            return new SoapException(message, SoapException.ServerFaultCode, Context.Request.Url.AbsoluteUri, detail);
        }
    }

    public class Result
    {
        public bool IsSpam { get; set; }

        public decimal Score { get; set; }

        public decimal Threshold { get; set; }
    }

    public class ReportResult : Result
    {
        public Score[] DetailedScores { get; set; }
    }

    public class Score
    {
        public decimal Weight { get; set; }

        public string Symbol { get; set; }

        public string Text { get; set; }
    }
}

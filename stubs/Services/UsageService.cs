// Stands in for the maker's usage-report service (the UsageServices web service): each report is
// appended as it is received, one XML line per report, to the reports file, and is answered with null
// (filed).
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LANROTOR.UsageServices;

namespace Stubs.Services
{
	public class UsageService
	{
		private readonly string reports;
		private readonly XmlSerializer serializer = new XmlSerializer(typeof(UsedResource), "http://lanrotor.renvatra.org/services");
		private readonly XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces(new[] { new XmlQualifiedName("", "http://lanrotor.renvatra.org/services") });

		public UsageService(string reports)
		{
			this.reports = reports;
		}

		public string FileReport(string customerNumber, UsedResource[] resources)
		{
			StringWriter line = new StringWriter();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			using (XmlWriter writer = XmlWriter.Create(line, settings))
			{
				writer.WriteStartElement("report");
				writer.WriteAttributeString("received", DateTime.UtcNow.ToString("o"));
				writer.WriteAttributeString("customerNumber", customerNumber);
				foreach (UsedResource resource in resources)
					this.serializer.Serialize(writer, resource, this.namespaces);
				writer.WriteEndElement();
			}
			File.AppendAllText(this.reports, line + Environment.NewLine);
			return null;
		}
	}
}

// Stands in for the maker's web services (activation, usage reports, updates), which can't be had: one
// small SOAP 1.1 server (document/literal, as the clients' generated code speaks it) over HttpListener.
//   mono services.exe --url http://127.0.0.1:<port>/ --updates <folder> --store <folder>
// answers POST <url>UnlockServices, <url>UsageServices and <url>UpdateServices by calling the method of
// UnlockService, UsageService or UpdateService that the request names, and serves GET <url>updates/<file
// of the updates folder> and <url>downloads/<file made for a table download>. --store holds the stored
// usage reports (reports.xml) and the downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Stubs.Services
{
	public static class Server
	{
		private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string Namespace = "http://lanrotor.renvatra.org/services";
		private static readonly Dictionary<MethodInfo, XmlSerializer[]> serializers = new Dictionary<MethodInfo, XmlSerializer[]>();

		public static void Main(string[] args)
		{
			Dictionary<string, string> options = new Dictionary<string, string>();
			for (int i = 0; i + 1 < args.Length; i += 2)
				options[args[i]] = args[i + 1];
			string url = options["--url"], updates = Path.GetFullPath(options["--updates"]), store = Path.GetFullPath(options["--store"]);
			string downloads = Path.Combine(store, "downloads");
			Directory.CreateDirectory(downloads);
			Dictionary<string, object> services = new Dictionary<string, object>();
			services["UnlockServices"] = new UnlockService();
			services["UsageServices"] = new UsageService(Path.Combine(store, "reports.xml"));
			services["UpdateServices"] = new UpdateService(updates, downloads, url);
			Dictionary<string, string> folders = new Dictionary<string, string>();
			folders["updates"] = updates;
			folders["downloads"] = downloads;

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			Console.WriteLine("Listening on " + url);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					string path = context.Request.Url.AbsolutePath.TrimStart('/');
					int slash = path.IndexOf('/');
					object service;
					string folder;
					if (context.Request.HttpMethod == "POST" && services.TryGetValue(path, out service))
						Answer(context, service);
					else if (slash > 0 && folders.TryGetValue(path.Substring(0, slash), out folder)
						&& File.Exists(path = Path.Combine(folder, Uri.UnescapeDataString(path.Substring(slash + 1)))))
					{
						byte[] content = File.ReadAllBytes(path);
						context.Response.ContentLength64 = content.Length;
						context.Response.OutputStream.Write(content, 0, content.Length);
					}
					else
						context.Response.StatusCode = 404;
				}
				catch (Exception x)
				{
					Console.Error.WriteLine(x);
				}
				finally
				{
					context.Response.Close();
				}
			}
		}

		// Reads the method element of the SOAP body, calls the method with the parameters it holds and
		// writes its result and out parameters as the <method>Response element; a failure is a SOAP fault.
		private static void Answer(HttpListenerContext context, object service)
		{
			XmlSerializer[] serializer = null;
			List<object> output = new List<object>();
			string fault = null;
			try
			{
				XmlReader reader = XmlReader.Create(context.Request.InputStream);
				reader.ReadToFollowing("Body", Soap);
				reader.Read();
				reader.MoveToContent();
				MethodInfo method = service.GetType().GetMethod(reader.LocalName);
				serializer = Serializers(method);
				object[] input = (object[])serializer[0].Deserialize(reader);
				ParameterInfo[] parameters = method.GetParameters();
				object[] arguments = new object[parameters.Length];
				for (int i = 0, n = 0; i < parameters.Length; i++)
					if (!parameters[i].IsOut)
						arguments[i] = input[n++];
				object result = method.Invoke(service, arguments);
				if (method.ReturnType != typeof(void))
					output.Add(result);
				for (int i = 0; i < parameters.Length; i++)
					if (parameters[i].IsOut)
						output.Add(arguments[i]);
			}
			catch (Exception x)
			{
				fault = (x is TargetInvocationException ? x.InnerException : x).Message;
				context.Response.StatusCode = 500;
			}
			context.Response.ContentType = "text/xml; charset=utf-8";
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter writer = XmlWriter.Create(context.Response.OutputStream, settings))
			{
				writer.WriteStartElement("soap", "Envelope", Soap);
				writer.WriteStartElement("soap", "Body", Soap);
				if (fault == null)
					serializer[1].Serialize(writer, output.ToArray());
				else
				{
					writer.WriteStartElement("soap", "Fault", Soap);
					writer.WriteElementString("faultcode", "soap:Server");
					writer.WriteElementString("faultstring", fault);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		// The serializers of a method's request (its in parameters) and response (<method>Result and its out
		// parameters), each wrapped in an element of the method's name.
		private static XmlSerializer[] Serializers(MethodInfo method)
		{
			XmlSerializer[] result;
			if (serializers.TryGetValue(method, out result))
				return result;
			List<XmlReflectionMember> input = new List<XmlReflectionMember>(), output = new List<XmlReflectionMember>();
			if (method.ReturnType != typeof(void))
				output.Add(Member(method.Name + "Result", method.ReturnType));
			foreach (ParameterInfo parameter in method.GetParameters())
				if (parameter.IsOut)
					output.Add(Member(parameter.Name, parameter.ParameterType.GetElementType()));
				else
					input.Add(Member(parameter.Name, parameter.ParameterType));
			XmlReflectionImporter importer = new XmlReflectionImporter(Namespace);
			result = XmlSerializer.FromMappings(new XmlMapping[] {
				importer.ImportMembersMapping(method.Name, Namespace, input.ToArray(), true),
				importer.ImportMembersMapping(method.Name + "Response", Namespace, output.ToArray(), true) });
			serializers[method] = result;
			return result;
		}

		private static XmlReflectionMember Member(string name, Type type)
		{
			XmlReflectionMember member = new XmlReflectionMember();
			member.MemberName = name;
			member.MemberType = type;
			return member;
		}
	}
}

// Owner: presentation
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RENVATRA;
using LANROTOR.UsageServices;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// The service as a bulletin: HTML (the preview, a saved .html) or RTF (a saved .rtf or .doc).
	/// </summary>
	public sealed partial class Service
	{
		private static readonly Regex imageTags = new Regex("<IMG\\b[^>]*>", RegexOptions.IgnoreCase);

		/// <summary>
		/// The bulletin as HTML (without its pictures unless withImages). With allowCancel the
		/// user can stop it as it is made: a UserCancelException then.
		/// </summary>
		public string ToHtml(Stylesheet stylesheet, bool htmlHighRes, bool withImages, bool allowCancel)
		{
			string html = this.Format(stylesheet, htmlHighRes, new HtmlFormatter(), allowCancel);
			return withImages ? html : imageTags.Replace(html, "");
		}

		public string ToRtf(Stylesheet stylesheet, bool htmlHighRes, bool allowCancel)
		{
			return this.Format(stylesheet, htmlHighRes, new RtfFormatter(), allowCancel);
		}

		private string Format(Stylesheet stylesheet, bool htmlHighRes, IFormatter formatter, bool allowCancel)
		{
			if (!allowCancel)
				return this.Format(stylesheet, htmlHighRes, formatter, new ProgressedMethodArgs(null));
			using (ProgressDialog progress = new ProgressDialog(true))
			{
				progress.Text = "Lutheran Service Builder";
				progress.Label = "Preparing the bulletin...";
				progress.DoWork += delegate(object sender, ProgressedMethodArgs e)
				{
					e.Result = this.Format(stylesheet, htmlHighRes, formatter, e);
				};
				if (progress.ShowDialog() != DialogResult.OK)
					throw new UserCancelException();
				return (string)progress.Result;
			}
		}

		/// <summary>
		/// The document: its header (the stylesheet, the service's title and page), then each
		/// element as the stylesheet sets it out, then the acknowledgments of the texts and music
		/// whose copyrights the elements leave to them.
		/// </summary>
		private string Format(Stylesheet stylesheet, bool htmlHighRes, IFormatter formatter, IProgress e)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(formatter.OpenHeader(this));
			builder.Append(formatter.GetStylesheet(stylesheet));
			builder.Append(formatter.GetDocumentInfo(this));
			builder.Append(formatter.CloseHeader());
			builder.Append(formatter.OpenDocument(stylesheet, this));
			ServiceElementCollection elements = this.elements;
			e.Maximum = elements.Count;
			e.Value = 0;
			foreach (ServiceElement element in elements)
			{
				if (e.UserCancelled)
					throw new UserCancelException();
				builder.Append(element.Format(stylesheet, htmlHighRes, this.bulletinMusicScale, formatter, e));
				e.Value++;
			}
			List<string> acknowledgments = new List<string>();
			if (stylesheet.liturgyCopyrightsInAcknowledgments)
				GetAcknowledgments(elements, acknowledgments);
			if (acknowledgments.Count > 0)
			{
				builder.Append(formatter.BeginStyle(stylesheet.styles, Style.Name.Footer, false));
				builder.Append(formatter.AppendHtml(string.Join("", acknowledgments.ToArray()), stylesheet.styles[Style.Name.Footer], 1, htmlHighRes, true));
				builder.Append(formatter.EndStyle(false));
			}
			builder.Append(formatter.CloseDocument(stylesheet, this));
			return builder.ToString();
		}

		/// <summary>
		/// The copyrights of the elements that are not hymns (a hymn's stand below it), each once.
		/// </summary>
		private static void GetAcknowledgments(ServiceElementCollection elements, List<string> acknowledgments)
		{
			foreach (ServiceElement element in elements)
			{
				if (!element.IsHymn && element.Package != null)
				{
					UsedTextMusic utm = element.Package.GetUsedTextMusic(element.TextMusic);
					string html = utm == UsedTextMusic.TitleOnly ? "" : element.Package.GetCopyrightHtml(utm, true);
					if (!HtmlFormatter.IsEmptyHtml(html) && !acknowledgments.Contains(html))
						acknowledgments.Add(html);
				}
				GetAcknowledgments(element.Elements, acknowledgments);
			}
		}
	}
}

/*
 * Builds one document for a set of propers by passing a header with the stylesheet, a description,
 * each proper section, the readings and a fixed footer through an IFormatter, joining the returned
 * strings in that order. The public Format walks the set and calls the private Format once per
 * section, and each section's ProperFormat setting decides whether a subtitle, a body, both or
 * neither are written. Readings come from the Lesson entries in the set's collection; a lesson
 * with empty html is filled with passage text from the Bible. The stylesheet property supplies the
 * styles for every section.
 */
using System;
using System.Text;

using RENVATRA;
using LANROTOR.Recordsets;
using RENVATRA.Dialogs.Html;

namespace LANROTOR {
	public sealed class PropersFormatter {

		#region Fields (6)

		/// <summary>
		/// Each setting is read by Format for its own section: Hidden writes no heading or body,
		/// Shown writes both, and any other value writes only the heading.
		/// </summary>
		private ProperFormat showIntroit;
		private ProperFormat showCollect;
		private ProperFormat showReadings;
		private ProperFormat showGradual;
		private ProperFormat showVerse;

		/// <summary>
		/// Starts as Stylesheet.Default, so Format has styles even if the property is never set;
		/// its styles table is indexed by Style.Name.
		/// </summary>
		private Stylesheet stylesheet = Stylesheet.Default;

		#endregion Fields 

		#region Properties (6)

		public ProperFormat ShowIntroit {
			get { return this.showIntroit; }
			set { this.showIntroit = value; }
		}

		public ProperFormat ShowCollect {
			get { return this.showCollect; }
			set { this.showCollect = value; }
		}

		public ProperFormat ShowReadings {
			get { return this.showReadings; }
			set { this.showReadings = value; }
		}

		public ProperFormat ShowGradual {
			get { return this.showGradual; }
			set { this.showGradual = value; }
		}

		public ProperFormat ShowVerse {
			get { return this.showVerse; }
			set { this.showVerse = value; }
		}

		public LANROTOR.Recordsets.Stylesheet Stylesheet {
			get { return this.stylesheet; }
			set { this.stylesheet = value; }
		}

		#endregion Properties



		#region Methods (2) 

		// Public Methods (1) 

		public string Format(PropersSet set, Bible bible, IFormatter formatter) {
			StringBuilder buffer = new StringBuilder();
			ProperCollection propers = set.Propers;

			// Local copy used for the description and footer styles; the private Format reads the
			// field directly.
			Stylesheet stylesheet = this.stylesheet;
            
            // Stylesheet
			buffer.Append(formatter.OpenHeader());
			buffer.Append(formatter.GetStylesheet(this.stylesheet));
			buffer.Append(formatter.CloseHeader());

            // Content

				// Document
				buffer.Append(formatter.OpenDocument());

				// Description
				buffer.Append(formatter.BeginStyle(stylesheet.styles, Style.Name.Description, false));
				// The set's ToString text is converted from plain text to HTML before the
				// formatter receives it, and it becomes the description line.
				buffer.Append(formatter.AppendHtml(
					HtmlParser.PlainTextToHtml(
						set.ToString()
					), 
					stylesheet.styles[Style.Name.Description]
				));
				buffer.Append(formatter.GetLineBreak());
				buffer.Append(formatter.EndStyle(false));

            //  EmptyLine
			buffer.Append(formatter.GetEmptyLine());

            // Propers

			buffer.Append(this.Format(
				formatter,
				"Introit",
                Bible.ApplyPreferences(propers["Introit"].html),
				this.ShowIntroit
			));

			// Unlike the Introit, the Collect, Gradual and Verse html is passed on as stored,
			// without Bible.ApplyPreferences.
			buffer.Append(this.Format(
				formatter,
				"Collect of the Day",
				propers["Collect"].html,
				this.ShowCollect
			));

			// Readings have no stored section of their own: they are gathered from every Lesson in
			// the collection, and Hidden skips them entirely.
			if (this.ShowReadings != ProperFormat.Hidden) {
                // In Title mode only the references are collected, for example two lessons give
                // two <P> lines under one Readings heading, and that list is passed as Shown so it
                // is written as the body.
                if (this.ShowReadings == ProperFormat.Title) {
                    StringBuilder sb = new StringBuilder();
                    for(int i = 0; i < propers.Count; i++ ){
                        if( propers[i] is Lesson ){
                            sb.Append("<P>");
                            // References are escaped with UnicodeToEscapeCode before being placed
                            // in the HTML.
                            sb.Append(HtmlParser.UnicodeToEscapeCode(((Lesson)propers[i]).reference));
                            sb.Append("</P>");
                        }
                    }

                    buffer.Append(this.Format(
                        formatter,
                        "Readings",
                        sb.ToString(),
                        ProperFormat.Shown
                    ));
                } else {
                    // Show/full
                    for(int i = 0; i < propers.Count; i++) {
                        // Any mode other than Hidden or Title writes one section per lesson,
                        // headed by its escaped reference.
                        if( propers[i] is Lesson ){
                            Lesson lesson = (Lesson)propers[i];
                            string html = lesson.html;
                            // A lesson with no stored html falls back to the Bible text of its
                            // reference, with preferences applied; stored html is used as is.
                            if( HtmlFormatter.IsEmptyHtml(html) ){
                                html = bible.GetTextOfPassage(new Pericope(lesson.reference));
                                html = Bible.ApplyPreferences(html);
                            }

                            buffer.Append(this.Format(
                                formatter,
                                HtmlParser.UnicodeToEscapeCode(lesson.reference), 
                                html,
                                ProperFormat.Shown
                            ));
                        }
                    }
                }
			}

            buffer.Append(this.Format(
                formatter,
                "Gradual",
				propers["Gradual"].html,
				this.ShowGradual
			));

            buffer.Append(this.Format(
                formatter,
                "Verse",
				propers["Verse"].html,
				this.ShowVerse
			));

            // Footer
            buffer.Append(formatter.BeginStyle(stylesheet.styles, Style.Name.Footer, false));
            // Fixed credit text in the Footer style, appended after all sections.
            buffer.Append(formatter.AppendHtml(
                "" +
                "<P>From <I>Lutheran Service Book</I> &copy; 2006 Ixnenor Publishing House.</P>\r\n"+

                "<P>Scripture quotations are from <I>The Holy Bible, English Standard Version</I>, " +
                "copyright &copy; 2001 by Crossway Bibles, a division of Good News Publishers. Used by " +
                "permission. All rights reserved.</P>\r\n" +

                "<P>Created by Lutheran Service Builder &copy; 2006 Ixnenor Publishing House.</P>\r\n" +
                "",
                	stylesheet.styles[Style.Name.Footer]
			));
			buffer.Append(formatter.EndStyle(false));

            // Close document
            buffer.Append(formatter.CloseDocument(this.stylesheet, null));

			return buffer.ToString();
		}

		// Private Methods (1) 

		private string Format(IFormatter formatter, string title, string html, ProperFormat format) {
			// Builds one section: an optional subtitle and optional body inside a Section style
			// block, followed by one empty line for each part written.
			StringBuilder buffer = new StringBuilder();

			// Counts the parts written, so Shown ends with two empty lines, Title with one and
			// Hidden with none.
			int empties = 0;

			if(format != ProperFormat.Hidden) {
				buffer.Append(formatter.BeginStyle(this.stylesheet.styles, Style.Name.Subtitle, false));
				buffer.Append(formatter.AppendHtml(
					title, 
					this.stylesheet.styles[Style.Name.Subtitle]
				));
				buffer.Append(formatter.GetLineBreak());
				buffer.Append(formatter.EndStyle(false));
				empties++;
			}

			// The Section style is opened even for Hidden, so a hidden proper still produces a
			// BeginStyle and EndStyle pair with nothing between them.
			buffer.Append(formatter.BeginStyle(this.stylesheet.styles, Style.Name.Section, false));
			if( format == ProperFormat.Shown ) {
				buffer.Append(formatter.AppendHtml(
					html, 
					this.stylesheet.styles[Style.Name.Section]
				));

				empties++;
            }

			for( int i = 0; i < empties; i++ ){
				buffer.Append(formatter.GetEmptyLine());
			}
            // The empty lines are written before EndStyle, so they fall inside the Section style.
            buffer.Append(formatter.EndStyle(false));

			return buffer.ToString();
		}

		#endregion Methods 
	}
}

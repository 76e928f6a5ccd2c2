/*
 * Keeps one service element's slide appearance as string overrides in the element's custom
 * properties, under keys that start with "slide", and falls back to a SlideTemplate for any value
 * not overridden. That template is the element's own, or the owner's master template, or Iron when
 * there is no owner. Nested style objects for Heading1, Heading2 and Body read and write overrides
 * the same way and report edits through the profile's Changed event. The background bitmap and the
 * fonts are built lazily and disposed whenever the path, the template or the owner changes.
 * RefreshSlides rebuilds the slide collection, and a few content property changes set
 * ShouldRefreshSlides.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;
using RENVATRA;
using RENVATRA.Recordsets;
using System.IO;
using RENVATRA.Dialogs.Html;

namespace LANROTOR
{
	/// <summary>
	/// A slide style profile for a specific ServiceElement
	/// This class controls the sizes, placement, and appearance of
	/// the slides that represent the contents of a ServiceElement.
	/// </summary>
	public sealed class ServiceElementSlideStyles
	{
		/// <summary>
		/// Number of per-style keys in RemoveCustomProperties, so its key array holds 3 * 6 + 6 =
		/// 24 names: six for each of three styles, then six background and caption keys.
		/// </summary>
		const int PropertiesCount = 6;
		ServiceElement element;
		SlideCollection slides;
		ServiceElementSlideStyleIndexer _styles;
		SlideTemplate template;
		Service owner;
		/// <summary>
		/// The dictionary element.CustomProperties returned at construction; every override getter
		/// and setter of the profile uses it.
		/// </summary>
		Dictionary<string, string> properties;
		/// <summary>
		/// Loaded only by GetBackgroundImage; set back to null after disposal on a path change,
		/// template change, owner change or cache clear.
		/// </summary>
		Bitmap backgroundImage;
		/// <summary>
		/// Starts true so the first consumer builds slides; RefreshSlides(Graphics) clears it and
		/// element_PropertyChanged sets it.
		/// </summary>
		private bool refreshSlides = true;
		/// <summary>
		/// The margins live only in these fields and not in custom properties, so
		/// RemoveCustomProperties and HasChanges ignore them; SaveToTemplate copies them out.
		/// </summary>
		internal int horizontalMargin = 30;
		internal int verticalMargin = 40;

		#region constructor

		/// <summary>
		/// The owner is read before ResetTemplate because GetSlideTemplate falls back to it. The
		/// indexer is created last because each style's constructor calls GetFont, which reads
		/// template styles for any value not overridden.
		/// </summary>
		public ServiceElementSlideStyles(ServiceElement element)
		{
			this.element = element;
			element.Tag = this;
			properties = element.CustomProperties;

			element.SlideTemplateChanged += new EventHandler(element_SlideTemplateChanged);
			element.PropertyChanged += new LANROTOR.Recordsets.PropertyChangedEventHandler(element_PropertyChanged);
			element.OwnerChanged += new OwnerChangedEventHandler(element_OwnerChanged);
			owner = element.Owner;
			if (owner != null)
				owner.AfterFieldChanged += new Record2FieldChangedEventHandler(Owner_AfterFieldChanged);
			ResetTemplate();

			_styles = new ServiceElementSlideStyleIndexer(this);
		}

		#endregion

		#region public props

		public ServiceElementSlideStyleIndexer styles
		{
			get { return _styles; }
		}

		public SlideCollection Slides
		{
			get { return slides; }
		}

		public SlideTemplate Template
		{
			get { return template; }
		}

		public string BackgroundPath
		{
			// Returns the override when the key exists, otherwise the template's path.
			get
			{
				string key = GetCustomPropertyKey("BackgroundPath");
				if (properties.ContainsKey(key))
				{
					return properties[key];
				}
				return template.backgroundPath;
			}
			set
			{
				// Compares with the effective value, so setting the template's own path when no
				// override exists stores nothing. Disposing the bitmap makes the next
				// GetBackgroundImage load the new file.
				if (this.BackgroundPath != value)
				{
					if (backgroundImage != null)
					{
						backgroundImage.Dispose();
						backgroundImage = null;
					}
					SetCustomProperty("BackgroundPath", value);
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public Color BackgroundColor
		{
			get
			{
				string key = GetCustomPropertyKey("BackgroundColor");
				if (properties.ContainsKey(key))
				{
					// Colors are stored as the ARGB integer in text, for example Color.Red as
					// "-65536".
					return Color.FromArgb(int.Parse(properties[key]));
				}
				return template.backgroundColor;
			}
			set
			{
				if (this.BackgroundColor != value)
				{
					SetCustomProperty("BackgroundColor", value.ToArgb());
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public SlidesBgPosition BackgroundPosition
		{
			get
			{
				string key = GetCustomPropertyKey("BackgroundPosition");
				if (properties.ContainsKey(key))
				{
					return (SlidesBgPosition)int.Parse(properties[key]);
				}
				return template.backgroundPosition;
			}
			set
			{
				if (this.BackgroundPosition != value)
				{
					SetCustomProperty("BackgroundPosition", (int)value);
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public Point BackgroundOrigin
		{
			get
			{
				string key = GetCustomPropertyKey("BackgroundOrigin");
				if (properties.ContainsKey(key))
				{
					// The origin is packed into one int with Globals.PointToInt on write and
					// unpacked with IntToPoint here.
					return Globals.IntToPoint(int.Parse(properties[key]));
				}
				return template.backgroundOrigin;
			}
			set
			{
				if (this.BackgroundOrigin != value)
				{
					SetCustomProperty("BackgroundOrigin", Globals.PointToInt(value));
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public SlidesShowCaption ShowCaption
		{
			get
			{
				string key = GetCustomPropertyKey("ShowCaption");
				if (properties.ContainsKey(key))
				{
					// Unlike the other enum values, ShowCaption is stored by its ToString name, so
					// it is parsed by name rather than as an int.
					return (SlidesShowCaption)Enum.Parse(typeof(SlidesShowCaption), properties[key]);
				}
				return template.showCaption;
			}
			set
			{
				if (this.ShowCaption != value)
				{
					SetCustomProperty("ShowCaption", value);
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public bool HideSlide
		{
			get
			{
				string key = GetCustomPropertyKey("HideSlide");
				// Has no template fallback: a missing key means false. The setter writes and
				// raises Changed even when the value does not change.
				return (properties.ContainsKey(key) && bool.Parse(properties[key]));
			}
			set
			{
				SetCustomProperty("HideSlide", value);
				OnChanged(EventArgs.Empty);
			}
		}

		public int HorizontalMargin
		{
			get { return horizontalMargin; }
			set { horizontalMargin = value; }
		}

		public int VerticalMargin
		{
			get { return verticalMargin; }
			set { verticalMargin = value; }
		}

		/// <summary>
		/// Returns null when the path does not name an existing file, and retries the file check on
		/// every call while nothing is loaded.
		/// </summary>
		internal Bitmap GetBackgroundImage()
		{
			if (backgroundImage == null)
			{
				string path = this.BackgroundPath;
				if (File.Exists(path))
				{
					backgroundImage = new Bitmap(path);
				}
			}
			return backgroundImage;
		}

		public bool ShouldRefreshSlides
		{
			get { return refreshSlides; }
		}

		public void RefreshSlides()
		{
			// A memory DC compatible with the screen supplies a Graphics for measuring. It is
			// deleted only after the Graphics is disposed.
			IntPtr dc = NativeMethods.CreateCompatibleDC(IntPtr.Zero);
			using (Graphics graphics = Graphics.FromHdc(dc))
			{
				RefreshSlides(graphics);
			}
			NativeMethods.DeleteDC(dc);
		}

		/// <summary>
		/// Disposes the previous collection, builds a new one from the element and clears the
		/// refresh flag.
		/// </summary>
		public void RefreshSlides(Graphics graphics)
		{
			if (slides != null)
			{
				slides.Dispose();
			}
			slides = new SlideCollection(graphics, element);
			refreshSlides = false;
		}

		/// <summary>
		/// Replaces and disposes the current collection but leaves ShouldRefreshSlides unchanged.
		/// </summary>
		public void SetSlides(SlideCollection slides)
		{
			if (this.slides != null)
			{
				this.slides.Dispose();
			}
			this.slides = slides;
		}

		#endregion

		#region event handlers

		void element_PropertyChanged(object sender, LANROTOR.Recordsets.PropertyChangedEventArgs e)
		{
			// Only these four properties change slide content. Style edits raise Changed but do
			// not set the flag.
			if (e.PropertyName.Equals("SubcaptionType") ||
				e.PropertyName.Equals("TextMusic") ||
				e.PropertyName.Equals("ContentSource") ||
				e.PropertyName.Equals("Package"))
			{
				refreshSlides = true;
			}
		}

		/// <summary>
		/// A new element template discards every override so the element follows the new template
		/// fully, then drops the cached bitmap and fonts.
		/// </summary>
		void element_SlideTemplateChanged(object sender, EventArgs e)
		{
			ResetTemplate();
			RemoveCustomProperties();
			ClearCache();
		}

		/// <summary>
		/// Moves the field subscription from the old owner to the new one. Removing with a new
		/// delegate works because delegates with the same target and method compare equal.
		/// </summary>
		void element_OwnerChanged(object sender, OwnerChangedEventArgs e)
		{
			if (owner != null)
				owner.AfterFieldChanged -= new Record2FieldChangedEventHandler(Owner_AfterFieldChanged);

			owner = element.Owner;

			if (owner != null)
				owner.AfterFieldChanged += new Record2FieldChangedEventHandler(Owner_AfterFieldChanged);

			ResetTemplate();
			ClearCache();
		}

		void Owner_AfterFieldChanged(object sender, Record2FieldChangedEventArgs e)
		{
			// Only the master template field matters here. Overrides are kept, unlike in
			// element_SlideTemplateChanged.
			if (e.Field == "masterSlideTemplateID")
			{
				ResetTemplate();
				ClearCache();
			}
		}
		#endregion

		#region private methods

		/// <summary>
		/// Picks the element's template unless it is Empty, then the owner's master template, or
		/// Iron when there is no owner.
		/// </summary>
		SlideTemplate GetSlideTemplate(ServiceElement element)
		{
			SlideTemplate t = element.SlideTemplate;
			if (t == SlideTemplate.Empty)
			{
				if (owner == null)
				{
					t = SlideTemplate.Iron;
				}
				else
				{
					t = owner.MasterSlideTemplate;
				}
			}
			return t;
		}

		/// <summary>
		/// Returns at once when the element has no custom properties. Per-style keys are built as
		/// "slide" + style name + property, which matches ServiceElementSlideStyle's key format, so
		/// the removed names agree with those the setters write.
		/// </summary>
		public void RemoveCustomProperties()
		{
			if (element.CustomProperties.Count == 0)
			{
				return;
			}
			string[] keys = new string[3 * PropertiesCount + 6];
			int i;
			for (i = 0; i < 3; i++)
			{
				keys[i * PropertiesCount + 0] = "slide" + ((SlideStyleName)i) + "FontFamily";
				keys[i * PropertiesCount + 1] = "slide" + ((SlideStyleName)i) + "FontSize";
				keys[i * PropertiesCount + 2] = "slide" + ((SlideStyleName)i) + "FontStyle";
				keys[i * PropertiesCount + 3] = "slide" + ((SlideStyleName)i) + "Color";
				keys[i * PropertiesCount + 4] = "slide" + ((SlideStyleName)i) + "Align";
				keys[i * PropertiesCount + 5] = "slide" + ((SlideStyleName)i) + "LetterCase";
			}
			keys[3 * PropertiesCount + 0] = "slideBackgroundPath";
			keys[3 * PropertiesCount + 1] = "slideBackgroundColor";
			keys[3 * PropertiesCount + 2] = "slideBackgroundPosition";
			keys[3 * PropertiesCount + 3] = "slideBackgroundOrigin";
			keys[3 * PropertiesCount + 4] = "slideShowCaption";
			keys[3 * PropertiesCount + 5] = "slideHideSlide";
			Dictionary<string, string> d = element.CustomProperties;
			for (int j = 0; j < keys.Length; j++)
			{
				if (d.ContainsKey(keys[j]))
				{
					d.Remove(keys[j]);
				}
			}
			// Drops the cached fonts so the next GetFont uses template values.
			foreach (ServiceElementSlideStyle s in styles)
			{
				s.ClearCache();
			}
			if (backgroundImage != null)
			{
				backgroundImage.Dispose();
				backgroundImage = null;
			}
		}

		void ResetTemplate()
		{
			// The cast to object forces a reference null check and bypasses any == operator that
			// ServiceElement might define.
			template = (object)element == null ? null : GetSlideTemplate(element);
		}

		/// <summary>
		/// Disposes the cached resources only and leaves overrides in place; everything is rebuilt
		/// lazily on next use.
		/// </summary>
		public void ClearCache()
		{
			if (backgroundImage != null)
			{
				backgroundImage.Dispose();
				backgroundImage = null;
			}
			for (int i = 0; i < _styles.Count; i++)
			{
				_styles[i].ClearCache();
			}
		}

		#endregion

		#region custom properties

		/// <summary>
		/// For example, "BackgroundColor" becomes "slideBackgroundColor", one of the names listed
		/// in RemoveCustomProperties.
		/// </summary>
		string GetCustomPropertyKey(string property)
		{
			return "slide" + property;
		}

		void SetCustomProperty(string property, object value)
		{
			// A null value is stored as an empty string, since every stored value is text.
			if (value == null)
			{
				value = "";
			}
			string key = GetCustomPropertyKey(property);
			if (properties.ContainsKey(key))
			{
				properties[key] = value.ToString();
			}
			else
			{
				properties.Add(key, value.ToString());
			}
		}
		#endregion

		#region events

		public event EventHandler Changed;
		private void OnChanged(EventArgs e)
		{
			if (Changed != null)
			{
				Changed(this, e);
			}
		}
		#endregion

		#region public methods

		public bool HasChanges
		{
			// True when any key starts with "slide", including keys this class never writes.
			get
			{
				foreach (string key in element.CustomProperties.Keys)
				{
					if (key.StartsWith("slide"))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Example: name "Hymn 5" with subcaption "v. 1" gives "&lt;P&gt;Hymn 5: v. 1&lt;/P&gt;".
		/// An empty subcaption leaves out the colon. Only the subcaption is converted from plain
		/// text to HTML. A hymn package supplies the hymn's name instead of the element's name.
		/// </summary>
		public string GetCaption()
		{
			string s = "";
			string subcaption = "";
			if (element.Package is HymnPackage)
			{
				s += ((HymnPackage)element.Package).Hymn.name;
			}
			else
			{
				s += element.Name;
			}
			subcaption = ": ";
			string sub = HtmlParser.PlainTextToHtml(element.GetSubcaption().Trim());
			if (sub.Length > 0)
			{
				s += subcaption + sub;
			}
			if (s != "")
			{
				s = "<P>" + s + "</P>";
			}
			return s;
		}

		public string GetBody()
		{
            Package package = element.Package;
			if (package != null)
			{
				// Verse numbering is configured before the export so the generated HTML reflects
				// it.
				element.ConfigurePointingAndVerseNumbers();
				UsedTextMusic mutm = package.GetUsedTextMusic(element.TextMusic);
				HymnExportParams p = new HymnExportParams(mutm);
				p.oneLinePerSystem = true;
				p.maxInSystems = 99;
				p.repeatRefrains = true;
				string body = package.ToHtml(p);
                // The template package's text and music selection is applied over the exported
                // body only when the element asks for it.
                if (element.UseTemplatePackage && element.TemplatePackage != null)
                {
					UsedTextMusic utm = element.TemplatePackage.GetUsedTextMusic(element.TextMusic);
                    body = element.ApplyTemplate(utm, body, false);
                }
                return body;
			}
			return "";
		}

		public string GetCopyright()
		{
			if (element.Package != null)
			{
				// Uses the same text and music selection as GetBody.
				UsedTextMusic mutm = element.Package.GetUsedTextMusic(element.TextMusic);
				string copy = element.Package.GetCopyrightHtml(mutm, true);
				return copy;
			}
			return "";
		}

		/// <summary>
		/// Copies effective values, override or fallback, into the given template. Each SlideStyle
		/// is assigned back into template.styles[i] after editing, so the change reaches the
		/// collection even if the indexer returns a copy.
		/// </summary>
		public void SaveToTemplate(SlideTemplate template)
		{
			template.backgroundColor = this.BackgroundColor;
			template.backgroundOrigin = this.BackgroundOrigin;
			template.backgroundPath = this.BackgroundPath;
			template.backgroundPosition = this.BackgroundPosition;
			template.showCaption = this.ShowCaption;
			template.HorizontalMargin = this.HorizontalMargin;
			template.VerticalMargin = this.VerticalMargin;
			for (int i = 0; i < SlideStyleCollection.Count; i++)
			{
				ServiceElementSlideStyle s = styles[i];
				SlideStyle r = template.styles[i];
				r.Align = s.Align;
				r.Color = s.Color;
				r.FontFamily = s.FontFamily;
				r.FontSize = s.FontSize;
				r.FontStyle = s.FontStyle;
				r.LetterCase = s.LetterCase;
				template.styles[i] = r;
			}
		}
		#endregion

		#region public class ServiceElementSlideStyle

		/// <summary>
		/// One text level of the profile. Its keys add the style name, such as "slideBody" +
		/// "Color", and fall back to the template's style of the same name.
		/// </summary>
		public sealed class ServiceElementSlideStyle : ISlideStyle
		{
			ServiceElementSlideStyles sess;
			SlideStyleName name;
			Dictionary<string, string> properties;
			internal Font font;
			/// <summary>
			/// Width in inches of "000" in this style's font, computed together with the font.
			/// </summary>
			private float tagWidth;
			public ServiceElementSlideStyle(ServiceElementSlideStyles sess, SlideStyleName name)
			{
				this.sess = sess;
				this.name = name;
				properties = sess.element.CustomProperties;
				GetFont();
			}

			public SlideStyleName Name
			{
				get
				{
					return name;
				}
			}

			public string FontFamily
			{
				get
				{
					string key = GetCustomPropertyKey("FontFamily");
					if (properties.ContainsKey(key))
					{
						return properties[key];
					}
					return sess.template.styles[this.Name].FontFamily;
				}
				set
				{
					// Changing the family, size or style disposes the font so GetFont rebuilds it
					// with the new values.
					if (this.FontFamily != value)
					{
						if (font != null)
						{
							font.Dispose();
							font = null;
						}
						SetCustomProperty("FontFamily", value);
						OnChanged(EventArgs.Empty);
					}
				}
			}

			public float FontSize
			{
				get
				{
					string key = GetCustomPropertyKey("FontSize");
					if (properties.ContainsKey(key))
					{
						return float.Parse(properties[key]);
					}
					return sess.template.styles[this.Name].FontSize;
				}
				set
				{
					if (this.FontSize != value)
					{
						if (font != null)
						{
							font.Dispose();
							font = null;
						}
						SetCustomProperty("FontSize", value);
						OnChanged(EventArgs.Empty);
					}
				}
			}

			public FontStyle FontStyle
			{
				get
				{
					string key = GetCustomPropertyKey("FontStyle");
					if (properties.ContainsKey(key))
					{
						return (FontStyle)int.Parse(properties[key]);
					}
					return sess.template.styles[this.Name].FontStyle;
				}
				set
				{
					if (this.FontStyle != value)
					{
						if (font != null)
						{
							font.Dispose();
							font = null;
						}
						SetCustomProperty("FontStyle", (int)value);
						OnChanged(EventArgs.Empty);
					}
				}
			}

			public Color Color
			{
				get
				{
					string key = GetCustomPropertyKey("Color");
					if (properties.ContainsKey(key))
					{
						return Color.FromArgb(int.Parse(properties[key]));
					}
					return sess.template.styles[this.Name].Color;
				}
				set
				{
					// Color is not part of a Font, so the cached font is kept.
					if (this.Color != value)
					{
						SetCustomProperty("Color", value.ToArgb());
						OnChanged(EventArgs.Empty);
					}
				}
			}

			public ContentAlignment Align
			{
				get
				{
					string key = GetCustomPropertyKey("Align");
					if (properties.ContainsKey(key))
					{
						return (ContentAlignment)int.Parse(properties[key]);
					}
					return sess.template.styles[this.Name].Align;
				}
				set
				{
					if (this.Align != value)
					{
						SetCustomProperty("Align", (int)value);
						OnChanged(EventArgs.Empty);
					}
				}
			}

			public LetterCase LetterCase
			{
				get
				{
					string key = GetCustomPropertyKey("LetterCase");
					if (properties.ContainsKey(key))
					{
						return (LetterCase)int.Parse(properties[key]);
					}
					return sess.template.styles[this.Name].LetterCase;
				}
				set
				{
					if (this.LetterCase != value)
					{
						SetCustomProperty("LetterCase", (int)value);
						OnChanged(EventArgs.Empty);
					}
				}
			}

			public float TagWidth
			{
				get
				{
					// Ensures the font, and with it tagWidth, has been built.
					GetFont();
					return tagWidth;
				}
			}

			public Font GetFont()
			{
				if (font == null)
				{
					font = new Font(this.FontFamily, this.FontSize, this.FontStyle);
					// The inner GetFont call returns the font just assigned because the field is
					// no longer null.
					tagWidth = (float)(Utilities.MeasureText("000", GetFont(), GraphicsUnit.Inch).Width);
				}
				return font;
			}

			string GetCustomPropertyKey(string property)
			{
				return "slide" + Name + property;
			}

			void SetCustomProperty(string property, object value)
			{
				if (value == null)
				{
					value = "";
				}
				string key = GetCustomPropertyKey(property);
				if (properties.ContainsKey(key))
				{
					properties[key] = value.ToString();
				}
				else
				{
					properties.Add(key, value.ToString());
				}
			}

			/// <summary>
			/// Called by the profile when its template or overrides change.
			/// </summary>
			internal void ClearCache()
			{
				if (font != null)
				{
					font.Dispose();
					font = null;
				}
			}

			private void OnChanged(EventArgs e)
			{
				// Edits to any style surface as the profile's single Changed event.
				sess.OnChanged(e);
			}
		}
		#endregion

		#region public class ServiceElementSlideStyleIndexer

		/// <summary>
		/// Fixed slots in the order Heading1, Heading2, Body. The name indexer casts the name to
		/// int, so it finds the right style only when each enum value equals its slot position.
		/// </summary>
		public sealed class ServiceElementSlideStyleIndexer : System.Collections.IEnumerable
		{
			ServiceElementSlideStyles sess;
			ServiceElementSlideStyle[] styles = new ServiceElementSlideStyle[3];
			public ServiceElementSlideStyleIndexer(ServiceElementSlideStyles sess)
			{
				this.sess = sess;
				this.styles[0] = new ServiceElementSlideStyle(this.sess, SlideStyleName.Heading1);
				this.styles[1] = new ServiceElementSlideStyle(this.sess, SlideStyleName.Heading2);
				this.styles[2] = new ServiceElementSlideStyle(this.sess, SlideStyleName.Body);
			}

			public ServiceElementSlideStyle this[int index]
			{
				get
				{
					return styles[index];
				}
				set
				{
					styles[index] = value;
				}
			}

			public ServiceElementSlideStyle this[SlideStyleName index]
			{
				get
				{
					return this[(int)index];
				}
				set
				{
					this[(int)index] = value;
				}
			}

			#region IEnumerable Members

			/// <summary>
			/// Enumerates the array directly, as the foreach in RemoveCustomProperties does.
			/// </summary>
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return styles.GetEnumerator();
			}

			#endregion

			public int Count
			{
				get
				{
					return styles.Length;
				}
			}
		}
		#endregion
	}
}

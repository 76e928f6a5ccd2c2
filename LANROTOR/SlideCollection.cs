using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;


using LANROTOR.Recordsets;
using RENVATRA.Dialogs.Html;

namespace LANROTOR
{
	/// <summary>
	/// Represents the dataset for song in slide presentation.
	/// </summary>
	public sealed class SlideCollection : System.Collections.CollectionBase, IDisposable
	{
		/* Private members */
		private bool overrideMaster;
		
		private string title;
		private string body;
		private string copyright;
		
		private ServiceElementSlideStyles sess;
		
		private ISlideStyle titleStyle;
		private ISlideStyle bodyStyle;
		private ISlideStyle copyrightStyle;
		
		/// <summary>
		/// Starts as the style object's setting, but is forced to NonTranslated for headings and
		/// rubrics.
		/// </summary>
		private SlidesShowCaption showCaption;
		/* Public members */
		public event EventHandler Disposed;
		
		public SlideCollection (Graphics graphics, ServiceElement element)
		:	this(graphics, element, GetServiceElementStyles(element))
		{
		}
		
		private SlideCollection (Graphics graphics, ServiceElement element, ServiceElementSlideStyles sess)
		{
			if (graphics == null) {
				throw new ArgumentNullException("graphics");
			}
			
			this.sess = GetServiceElementStyles(element);
			showCaption = sess.ShowCaption;
			
			if (element.Role == Role.Heading || element.Role == Role.Rubric) {
				title = "";
				body = element.Name;
				copyright = "";
				
				showCaption = SlidesShowCaption.NonTranslated;
				
				titleStyle = null;
				bodyStyle = sess.styles[SlideStyleName.Caption];
				copyrightStyle = null;
			} else {
				title = ProcessHtml(this.sess.GetCaption());
				body = ProcessHtml(this.sess.GetBody());
				copyright = ProcessHtml(this.sess.GetCopyright()).Replace("<BR>", "\r\n");
			
				titleStyle = sess.styles[SlideStyleName.Caption];
				bodyStyle = sess.styles[SlideStyleName.Body];
				copyrightStyle = sess.styles[SlideStyleName.Copyright];
			}
			
			overrideMaster = element.SlideTemplate != SlideTemplate.Empty;
			
			RecalculateRanges(graphics);
		}
		
		public static SlideCollection GetPreviewCollection(Graphics graphics, SlideTemplate template, string caption, string body, string copyright) {
				return new SlideCollection(graphics, null);
		}
		
		/// <summary>
		/// The style object is cached on element.Tag, so later collections for the same element
		/// reuse it along with any settings made on it.
		/// </summary>
		private static ServiceElementSlideStyles GetServiceElementStyles(ServiceElement element) {
			ServiceElementSlideStyles sess = element.Tag as ServiceElementSlideStyles;
			
			if (sess == null) {
				sess = new ServiceElementSlideStyles(element);
				element.Tag = sess;
			}
			
			return sess;
		}
		
		/// <summary>
		/// Reduces HTML to the subset the range code renders. NULs and line breaks are dropped and
		/// tags are upper-cased. Heading blocks, superscript blocks and most tables are removed
		/// with their content, closing paragraphs become &lt;BR&gt;, and entities of up to nine
		/// characters become Unicode characters.
		/// </summary>
		private static string ProcessHtml(string html) {
			StringBuilder buf = new StringBuilder();
			
			char c = '\0';
			int idx;
			string tag;
			string prev = "";
			
			for (int idx1 = 0; idx1 < html.Length; ++idx1) {
				c = html[idx1];
				
				switch (c) {
				case '\0':
				case '\n':
				case '\r':
					continue;
				case '<':
					// idx is the distance to the next '>'; idx1 jumps onto it so the loop resumes
					// after the tag.
					idx = html.IndexOf('>', idx1) - idx1;
					tag = html.Substring(idx1, idx + 1);
					tag = tag.ToUpper();
					idx1 += idx;
					
					switch (tag){
					case "<HEADING>":
						idx1 = html.IndexOf("</HEADING>", idx1);
						// Lands on the last character of the closing tag (its length minus one),
						// so the loop increment steps past it. With no closing tag, the rest of
						// the text is dropped.
						idx1 = idx1 < 0 ? html.Length : idx1 + 9;
						continue;
					case "<SUP>":
						idx1 = html.IndexOf("</SUP>", idx1);
						idx1 = idx1 < 0 ? html.Length : idx1 + 5;
						continue;
					
					// <P> emits nothing, and its closing tag emits <BR> unless the last table end
					// or image tag seen was the latest marker, so "<P>a</P>" becomes "a<BR>".
					case "<P>":
						prev = tag;
						continue;
					case "</TABLE>":
						buf.Append(tag);
						prev = tag;
						continue;
					case "</P>":
						if (prev != "</TABLE>" && !prev.StartsWith("<IMG")) {
							buf.Append("<BR>");
						}
						continue;
					}
					
					// Only stanza and responsorial tables keep their tags and content; any other
					// table is skipped through its </TABLE>.
					if (tag.StartsWith("<TABLE")) {
						prev = tag;
						if (!tag.StartsWith("<TABLE CLASS=STANZA") &&
						    !tag.StartsWith("<TABLE CLASS=RESPONSORIAL")) {
							idx1 = html.IndexOf("</TABLE>", idx1);
							idx1 = idx1 < 0 ? html.Length : idx1 + 7;
							continue;
						}
					}
					if (tag.StartsWith("<IMG")) {
						prev = tag;
					}
					
					buf.Append(tag);
					continue;
				case '&':
					idx = html.IndexOf(';', idx1) - idx1;
					// A '&' with no ';' within the next eight characters is kept as a literal
					// character, as in "R&D".
					if (idx < 0 || idx > 8) {
						buf.Append('&');
						continue;
					}
					tag = html.Substring(idx1, idx + 1);
					tag = tag.ToLower();
					idx1 += idx;
					buf.Append(HtmlParser.EscapeCodeToUnicode(tag));
					continue;
				}
				
				buf.Append(c);
			}
			
			return buf.ToString();
		}
		
		private void RecalculateRanges(Graphics graphics) {
			// Rebuilds every slide from scratch; Clear disposes the old slides through OnClear.
			// bounds is the slide's internal size minus the margins on each side.
			Clear();
			
			Slide s;
			RectangleF bounds = new RectangleF(sess.HorizontalMargin, sess.VerticalMargin,
				Slide.InternalWidth - sess.HorizontalMargin * 2, Slide.InternalHeight - sess.VerticalMargin * 2);
			
			IRangeCollection bodyRanges = new IRangeCollection(body, bodyStyle, graphics, bounds);
			
			// With FirstSlide, the title gets a slide of its own, laid out as a body range, ahead
			// of the body slides.
			if (showCaption == SlidesShowCaption.FirstSlide) {
				s = Append(graphics, bounds);
				s.Ranges.Add(title, graphics, titleStyle, bounds, RangeStyle.Body);
			}
			
			// break bodyRanges into fragments by SlideBreakRange entries
			Collection<IRangeCollection> fragments = new Collection<IRangeCollection>();
			
			IRangeCollection currentFragment = new IRangeCollection();
			
			// Slide-break ranges are used up here and never reach a slide; a leading break or
			// consecutive breaks produce no empty fragment.
			for (int idx = 0; idx < bodyRanges.Count; idx++) {
				IRange r = bodyRanges[idx];
				
				if (r is SlideBreakRange) {
					if (currentFragment.Count > 0) {
						fragments.Add(currentFragment);
					}
					
					currentFragment = new IRangeCollection();
				} else {
					currentFragment.Add(r);
				}
			}
			
			if (currentFragment.Count > 0) {
				fragments.Add(currentFragment);
			}
			
			if (fragments.Count > 0 && copyright.Length > 0) {
				StringFormat fmt = new StringFormat();
				Globals.StringFormatFromAlignment(ref fmt, copyrightStyle.Align);
				
				fragments[fragments.Count - 1].Add(copyright,
					graphics, copyrightStyle, bounds, RangeStyle.Copyright);
			}
			
			
			for (int idx = 0; idx < fragments.Count; idx++) {
				CreateSlidesForRanges(fragments[idx], graphics, bounds);
			}
		}
		
		private void CreateSlidesForRanges(IRangeCollection ranges, Graphics graphics, RectangleF bounds) {
			Slide s = Append(graphics, bounds);
			
			int numRanges = s.Ranges.Count;
			// captionWithTranslationHeight is the room left on the current slide after its
			// caption. captionOnlyHeight is the room on later slides, which is the full height for
			// TranslatedChants because Append then adds the caption only to the collection's first
			// slide.
			float captionWithTranslationHeight = bounds.Height - s.InternalTotalHeight;
			float totalHeight = ranges.InternalTotalHeight;
			float captionOnlyHeight = showCaption == SlidesShowCaption.TranslatedChants ? bounds.Height : captionWithTranslationHeight;
			int slidesCount = 1;
			
			float heightLeft = captionWithTranslationHeight;
			// Adds whole slides' worth of room until the fragment fits. For example, with 600 left
			// on the first slide and 600 per later slide, a 1500-high fragment stops at 1800. The
			// captionOnlyHeight check stops the loop when a caption fills the slide.
			while (totalHeight > heightLeft && captionOnlyHeight > 0) {
				slidesCount = slidesCount + 1;
				heightLeft = heightLeft + captionOnlyHeight;
			}
			
			// The target fill per slide is the share of room actually needed plus 10%, capped at
			// 1; in the example, 1500 / 1800 * 1.1 ≈ 0.917, so a 700-high slide aims for about
			// 642.
			float scaleCoeff = totalHeight / heightLeft;
			scaleCoeff *= 1.1f;
			if (scaleCoeff > 1) {
				scaleCoeff = 1;
			}
			
			float slideHeight = bounds.Height * scaleCoeff;
			
			
			for (int i = 0; i < ranges.Count; ++i) {
				// Zero-height ranges are skipped and never placed on a slide.
				if (ranges[i].InternalHeight == 0)
					continue;
				float freeHeight = 0;
				
				for (int sum = i; sum < ranges.Count; ++sum) {
					freeHeight += ranges[sum].InternalHeight;
				}
				
				captionWithTranslationHeight = bounds.Height - s.InternalTotalHeight;
				
				// If this range and all those after it fit, they all go on the current slide, and
				// the outer loop ends because i has reached Count.
				if (freeHeight < captionWithTranslationHeight) {
					// We can add current and all following ranges together
					for (; i < ranges.Count; ++i) {
						s.Ranges.Add(ranges[i]);
					}
				} else {
					// sliceHeight is the room left under the target slideHeight, which can be less
					// than the physical room left on the slide.
					float sliceHeight = slideHeight - s.InternalTotalHeight;
					if (ranges[i].InternalHeight > sliceHeight) {
						
						// skipped is the fraction of this range that fits under the target.
						float skipped = sliceHeight / ranges[i].InternalHeight;
						
						// A splittable range is split at the target, and the returned remainder is
						// inserted next so that a later pass places it.
						if (ranges[i].CanSplit(graphics, sliceHeight, captionWithTranslationHeight)) {
							IRange newRange = ranges[i].Split(graphics, sliceHeight, captionWithTranslationHeight);
							ranges.Insert(i + 1, newRange);
						}
						else if (ranges[i].InternalHeight <= captionWithTranslationHeight && skipped >= 0.5f
						         || (s.Ranges.Count == numRanges) ) {
							
							// Otherwise the range stays on this slide, scaled if it allows it.
							// This happens when it fits physically and at least half of it fits
							// the target, or when the slide holds nothing beyond its caption.
							if (ranges[i].CanScale(graphics, sliceHeight, captionWithTranslationHeight)) {
								ranges[i].Scale(graphics, sliceHeight, captionWithTranslationHeight);
							}
						} else {
							// Otherwise a new slide is started, and the range is split and then
							// scaled against that slide's room.
							s = Append(graphics, bounds);
							numRanges = s.Ranges.Count;
							captionWithTranslationHeight = bounds.Height - s.InternalTotalHeight;
							sliceHeight = slideHeight - s.InternalTotalHeight;
							if (ranges[i].InternalHeight > sliceHeight) {
								if (ranges[i].CanSplit(graphics, sliceHeight, captionWithTranslationHeight)) {
									IRange newRange = ranges[i].Split(graphics, sliceHeight, captionWithTranslationHeight);
									ranges.Insert(i + 1, newRange);
								}
								
								if (ranges[i].CanScale(graphics, sliceHeight, captionWithTranslationHeight)) {
									ranges[i].Scale(graphics, sliceHeight, captionWithTranslationHeight);
								}
							}
						}
					}
					// The range, possibly shortened or scaled, joins whichever slide is current at
					// this point.
					s.Ranges.Add(ranges[i]);
				}
			}
		}
		
		public void Dispose()
		{
			// Raises Disposed before disposing each slide; the slides remain in the list
			// afterwards.
			if (Disposed != null) {
				Disposed(this, EventArgs.Empty);
			}
			foreach (Slide slide in this) {
				slide.Dispose();
			}
		}
		
		[Browsable(false)]
		public ISlideStyle Style {
			set {
				// Changing the style only stores it; existing slides are not rebuilt by this
				// setter.
				if (bodyStyle != value) {
					bodyStyle = value;
				}
			}
			get {
				return bodyStyle;
			}
		}
		
		public void Export(RENVATRA.ProgressedMethodArgs e, ppSlides ppslides) {
				for (int i = 0; i < Count; i++) {
					// Each Slide gets a new blank presentation slide, named from the running slide
					// count, the title and its index in this collection, such as "5. Title 0".
					ppSlide ppslide = ppslides.Add(Layout.Blank);
					ppslide.Name = string.Format("{0}. {1} {2}", ppslides.Count, title, i);
					this[i].Export(e, ppslide, overrideMaster);
				}
		}
		
		public Slide this[int index] 
		{ 
			set 
			{
				this.List[index] = value; 
			}
			get  
			{
				return (Slide) this.List[index];  
			}
			
		}  

		public int Add(Slide value)  
		{
			return (this.List.Add(value));  
		}
		public int IndexOf(Slide value)  
		{
				return (this.List.IndexOf(value));  
		}
		public void Insert(int index,Slide value)  
		{
				this.List.Insert(index,value);  
		}
		public void Remove(Slide value)  
		{
				this.List.Remove(value);  
		}
		public bool Contains(Slide value)  
		{
			return this.List.Contains(value);  
		}

		private Slide Append(Graphics graphics, RectangleF bounds) {
			// The new slide shares this collection's style object. The caption becomes its first
			// range under OnAllSlides, or under TranslatedChants only when it is the collection's
			// first slide.
			Slide s = new Slide(sess);
			Add(s);
			if (showCaption == SlidesShowCaption.OnAllSlides ||
			    (showCaption == SlidesShowCaption.TranslatedChants && Count == 1)) {
				s.Ranges.Add(title, graphics, titleStyle, bounds, RangeStyle.Caption);
			}
			
			return s;
		}
		
		/// <summary>
		/// Only LANROTOR.Slide itself is accepted. Subclasses are rejected, and so is a null value,
		/// which throws on GetType.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
		    if (value.GetType() != Type.GetType("LANROTOR.Slide"))
		        throw new ArgumentException("value must be of type Slide.", 
		        "value");
		}  

		protected override void OnRemove(int index, object value)
		{
		    if (value.GetType() != Type.GetType("LANROTOR.Slide"))
		        throw new ArgumentException("value must be of type Slide.", 
		        "value");
		}  

		protected override void OnSet(int index, object oldValue, object newValue)
		{
		    // Replacement values get the same exact-type check as inserted ones.
		    if (newValue.GetType() != Type.GetType("LANROTOR.Slide"))
		        throw new ArgumentException("newValue must be of type Slide.", 
		        "newValue");
		}  

		protected override void OnValidate(object value)
		{
		    if (value.GetType() != Type.GetType("LANROTOR.Slide"))
		        throw new ArgumentException("value must be of type Slide.");
		}   
		
		protected override void OnClear ()
		{
			// Every slide is disposed before the list empties, so RecalculateRanges releases the
			// old slides' ranges.
			foreach (Slide slide in this) {
				slide.Dispose();
			}
			base.OnClear();
		}

	}
}

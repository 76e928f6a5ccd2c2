using System;
using RENVATRA;
using RENVATRA.Recordsets;
using RENVATRA.Dialogs.Html;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// A context-specific element of a service, as opposed to a generic element, which is independent of the service context.
	/// </summary>
	public sealed class ServiceElement: LiturgyElementGeneric<ServiceElementCollection,ServiceElement,Service,Services,UserModule>
	{
		/// <summary>
		/// Placeholder HTML whose only content is the [Dynamic Content] marker. When ApplyTemplate
		/// gets a template like this, nothing is left around the marker once it is removed, so
		/// ApplyTemplate treats it as a standard template.
		/// </summary>
		public const string TemplateHtml = "<P><SPAN CONTENTEDITABLE=FALSE DISABLED HIDEFOCUS=true UNSELECTABLE=On>[Dynamic Content]</SPAN></P>";

		public ServiceElement()
		{
			// Any change to the custom list raises PropertyChanged with the name "CustomPackages".
			CustomPackages.PackagesChanged += new EventHandler(CustomPackages_PackagesChanged);
		}

		public override ServiceElement Clone()
		{
			// The clone's custom list is cleared and refilled with copies of this element's custom
			// packages. If customPackage is one of those entries, the clone's customPackage
			// becomes the matching copy, so its selection points into its own list. Otherwise a
			// custom package that is outside the list gets its own separate copy.
			ServiceElement element = base.Clone();

			bool found = false;
			element.CustomPackages.Clear();
			Package pkg;
			foreach (Package cpkg in this.CustomPackages)
			{
				pkg = cpkg.Clone();
				element.CustomPackages.Add(pkg);
				if (cpkg == customPackage)
				{
					element.customPackage = pkg;
					found = true;
				}
			}
			if (!found && customPackage != null)
				element.customPackage = this.customPackage.Clone();

			return element;
		}

		public static ServiceElement FromLiturgyElement(LiturgyElement liturgyElement)
		{
			ServiceElement serviceElement;

			serviceElement = new ServiceElement();
			serviceElement.roleID = liturgyElement.RoleID;
			serviceElement.Name = liturgyElement.Name;
			serviceElement.replaceable = liturgyElement.Replaceable;
			serviceElement.canSubstituteHymn = liturgyElement.CanSubstituteHymn;
			serviceElement.rewriteable = liturgyElement.Rewriteable;
			serviceElement.hideCaption = liturgyElement.HideCaption;
			serviceElement.contentSource = liturgyElement.ContentSource;
			serviceElement.subcaptionType = liturgyElement.SubcaptionType;
			serviceElement.seasonsToHide = (Season[])liturgyElement.SeasonsToHide.Clone();
			serviceElement.silentRemoval = liturgyElement.SilentRemoval;
			serviceElement.lectionaryField = liturgyElement.LectionaryField;
			serviceElement.pageNumber = liturgyElement.PageNumber;
			serviceElement.isOptionSelected = liturgyElement.IsOptionSelected;
			serviceElement.scripture = liturgyElement.Scripture;
			serviceElement.templatePackage = liturgyElement.TemplatePackage;
			Package package = liturgyElement.Package;
			if (package != null)
			{
				// When a lectionary field is set, HTML packages are not copied.
				// ClearLectionaryData treats HTML packages in such elements as lectionary data,
				// and LoadLectionaryData supplies them again from the owning service.
				if (serviceElement.lectionaryField.Length == 0 || !(package is HtmlPackage))
					serviceElement.package = package.Clone();
			}
			foreach (Package p in liturgyElement.SuggestedPackages)
				if (serviceElement.lectionaryField.Length == 0 || !(p is HtmlPackage))
					serviceElement.SuggestedPackages.Add(p.Clone());

			// Child elements are converted recursively into this element's child collection.
			ServiceElementCollection.Convert(liturgyElement.Elements, serviceElement.Elements);

			return serviceElement;
		}

		public static ServiceElement FromRiteElement(RiteElement riteElement)
		{
			ServiceElement serviceElement;

			serviceElement = new ServiceElement();
			serviceElement.roleID = riteElement.RoleID;
			serviceElement.Name = riteElement.Name;
			serviceElement.replaceable = riteElement.Replaceable;
			serviceElement.canSubstituteHymn = riteElement.CanSubstituteHymn;
			serviceElement.rewriteable = riteElement.Rewriteable;
			serviceElement.hideCaption = riteElement.HideCaption;
			serviceElement.contentSource = riteElement.ContentSource;
			serviceElement.subcaptionType = riteElement.SubcaptionType;
			serviceElement.seasonsToHide = (Season[])riteElement.SeasonsToHide.Clone();
			serviceElement.silentRemoval = riteElement.SilentRemoval;
			serviceElement.lectionaryField = riteElement.LectionaryField;
			serviceElement.pageNumber = riteElement.PageNumber;
			serviceElement.isOptionSelected = riteElement.IsOptionSelected;
			serviceElement.scripture = riteElement.Scripture;
			serviceElement.templatePackage = riteElement.TemplatePackage;
			// The package reference is shared with the rite element rather than cloned, while the
			// suggested packages below are copied one by one.
			serviceElement.package = riteElement.Package;
			foreach (Package p in riteElement.SuggestedPackages)
				serviceElement.SuggestedPackages.Add(p.Clone());

			ServiceElementCollection.Convert(riteElement.Elements, serviceElement.Elements);

			return serviceElement;
		}

		public static ServiceElement FromRole(Role role)
		{
			ServiceElement serviceElement;

			serviceElement = new ServiceElement();
			serviceElement.Role = role;
			serviceElement.replaceable = role.replaceable;
			serviceElement.canSubstituteHymn = role.canSubstituteHymn;
			serviceElement.rewriteable = role.rewriteable;
			serviceElement.contentSource = role.contentSource;
			serviceElement.subcaptionType = role.commentsType;
			// Only lectionary-supplied and collect elements keep the role's lectionary field.
			// Every other listed source gets an empty field, which turns LoadLectionaryData and
			// ClearLectionaryData into no-ops for them.
			switch (serviceElement.contentSource)
			{
				case ContentSource.Static:
				case ContentSource.Hymn:
				case ContentSource.UserWritten:
				case ContentSource.None:
					serviceElement.lectionaryField = "";
					break;
				case ContentSource.LectionarySupplied:
				case ContentSource.Collect:
					serviceElement.lectionaryField = role.lectionaryField;
					break;
			}
			serviceElement.Name = role.name;
			foreach (HtmlPackage package in role.standardValues)
				serviceElement.SuggestedPackages.Add(package);

			// The first standard value becomes the initial package. A role with no standard values
			// leaves the package unset.
			if (serviceElement.SuggestedPackages.Count > 0)
				serviceElement.package = (Package)serviceElement.SuggestedPackages[0];

			return serviceElement;
		}

		public void LoadLectionaryData(Service owner)
		{
			// This does nothing without an owner, while the owner is in internal setting, or when
			// the element has no lectionary field.
			if (owner == null)
				return;

			if (owner.InternalSet)
				return;

			if (lectionaryField.Length == 0)
				return;

			// The current package is saved first because clearing removes HTML packages, possibly
			// including the selected one. A package chosen before the reload is put back
			// afterwards; if there was none, the first suggested package is selected.
			Package customPackage = this.Package;

			ClearLectionaryData();

			switch (LectionaryField)
			{
				case "":
					break;
				// "All Readings" takes every lesson from the service. Any other field name asks
				// the service for that field's propers.
				case "All Readings":
					SuggestedPackages.Add(owner.GetLessons());
					break;
				default:
					PackageCollection packages;
					packages = owner.GetPropers(LectionaryField, 6);
					SuggestedPackages.Add(packages);
					break;
			}

			if (customPackage != null)
				this.Package = customPackage;
			else if (SuggestedPackages.Count > 0)
				this.Package = SuggestedPackages[0];
		}

		public void ClearLectionaryData()
		{
			if (lectionaryField.Length == 0)
				return;

			// The index only moves forward when nothing is removed, because RemoveAt shifts the
			// next item into the current slot. Non-HTML packages are kept.
			for (int index = 0; index < this.SuggestedPackages.Count; )
			{
				if (SuggestedPackages[index] is HtmlPackage)
					SuggestedPackages.RemoveAt(index);
				else
					index++;
			}
		}

		#region Fields, properties, and events
		private bool showDescription;
		private TextMusic textMusic = TextMusic.Null;
		private Guid slideTemplateID = Guid.Empty;
		private SlideTemplate slideTemplate;
		private string customSubcaption = "";
		/// <summary>
		/// Stores time values, compared by exact string match, that IsTimeExcluded reports as
		/// excluded and TimesSubcaption leaves out.
		/// </summary>
		private string[] excludedTimes = new string[0];
		/// <summary>
		/// None means the element shows its default content. Any other value routes Package,
		/// SuggestedPackages and ContentSource to the custom fields below.
		/// </summary>
		private ContentSource customSource = ContentSource.None;
		/// <summary>
		/// Null means the global setting applies; see ConfigurePointingAndVerseNumbers.
		/// </summary>
		private bool? showVerseNumbers = null;
		private bool? showPointing = null;
		private Package customPackage;
		/// <summary>
		/// Holds attributes that neither this class nor the base class recognised while reading, so
		/// WriteAttributes can write them back out.
		/// </summary>
		private System.Collections.Generic.Dictionary<string,string> customProperties = new System.Collections.Generic.Dictionary<string,string>();
		private readonly PackageCollection CustomPackages = new PackageCollection();
		public object State;

		/// <summary>
		/// Occurs when the element's owner has been changed.
		/// </summary>
		public event OwnerChangedEventHandler OwnerChanged;

		/// <summary>
		/// The owner recorded after the last SetOwner call, passed as the old owner in
		/// OwnerChanged.
		/// </summary>
		Service previousOwner;

		/// <summary>
		/// Triggered when a new slide template has been designated.
		/// </summary>
		public event EventHandler SlideTemplateChanged;

		/// <summary>
		/// Triggered when a new setting for text/music has been designated.
		/// </summary>
		public event EventHandler TextMusicChanged;

		/// <summary>
		/// Raises the BeforePackageChanged event.
		/// </summary>
		protected override void OnBeforePackageChanged(PackageCancelEventArgs e)
		{
			// The owning service can veto the change. Its Cancel value is copied back before the
			// base raises the event for other listeners.
			if (Owner != null)
			{
				ElementPackageCancelEventArgs ee;
				ee = new ElementPackageCancelEventArgs(this, e);
                Owner.OnBeforeElementPackageChanged(ee);
                e.Cancel = ee.Cancel;
			}
			base.OnBeforePackageChanged(e);
		}

		/// <summary>
		/// Raises the OwnerChanged event.
		/// </summary>
		protected void OnOwnerChanged(OwnerChangedEventArgs e)
		{
			if (OwnerChanged != null)
				OwnerChanged(this, e);
		}

		/// <summary>
		/// Raises the SlideTemplateChanged event.
		/// </summary>
		void OnSlideTemplateChanged(EventArgs e)
		{
			if (SlideTemplateChanged != null)
				SlideTemplateChanged(this, e);
		}

		/// <summary>
		/// Raises the TextMusicChanged event.
		/// </summary>
		void OnTextMusicChanged(EventArgs e)
		{
			if (TextMusicChanged != null)
				TextMusicChanged(this, e);
		}

		/// <summary>
		/// Gets/sets a value indicating what to display (if anything) of this element's content.
		/// </summary>
		public TextMusic TextMusic
		{
			get {return textMusic;}
			set
			{
				// TextMusicChanged fires before the general PropertyChanged notification.
				if (textMusic != value)
				{
					textMusic = value;
					OnTextMusicChanged(EventArgs.Empty);
					OnPropertyChanged(new PropertyChangedEventArgs("TextMusic"));
				}
			}
		}

		/// <summary>
		/// Gets/sets the custom subcaption text for this element.
		/// </summary>
		public string CustomSubcaption
		{
			get {return customSubcaption;}
			set
			{
				if (customSubcaption != value)
				{
					customSubcaption = value;
					OnPropertyChanged(new PropertyChangedEventArgs("CustomSubcaption"));
				}
			}
		}

		/// <summary>
		/// Gets/sets the excluded times for which this element should not be displayed.
		/// </summary>
		public string[] ExcludedTimes
		{
			get {return excludedTimes;}
			set
			{
				// The arrays are compared by content, so assigning an equal array raises no event.
				if (!Utilities.ArraysEqual(excludedTimes, value))
				{
					excludedTimes = value;
					OnPropertyChanged(new PropertyChangedEventArgs("ExcludedTimes"));
				}
			}
		}

		/// <summary>
		/// Gets/sets the slide template to use in converting this element into a visual presentation.
		/// </summary>
		public LANROTOR.Recordsets.SlideTemplate SlideTemplate
		{
			get
			{
				// Looked up lazily from the user's slide templates by the stored ID, which may be
				// the only thing set after reading attributes.
				if (slideTemplate == null)
					slideTemplate = LANROTOR.Package.User.SlideTemplates.Find(slideTemplateID);

				return slideTemplate;
			}
			set
			{
				// Templates are compared by ID, so assigning a different object with the same ID
				// changes nothing.
				if (slideTemplateID != value.id)
				{
					slideTemplate = value;
					slideTemplateID = value.id;
					OnSlideTemplateChanged(EventArgs.Empty);
					OnPropertyChanged(new PropertyChangedEventArgs("SlideTemplate"));
				}
			}
		}

		/// <summary>
		/// Gets/sets the role played by this element as it appears in a liturgy or order of worship.
		/// </summary>
		public override LANROTOR.Recordsets.Role Role
		{
			get
			{
				// Resolved lazily from the system roles by roleID. The setter turns null into
				// Role.Empty so that roleID always has an ID to store.
				if (role == null)
					role = LANROTOR.Package.System.Roles.Find(roleID);

				return role;
			}
			set
			{
				if (value == null)
					value = Recordsets.Role.Empty;
				role = value;
				roleID = value.id;
			}
		}

		/// <summary>
		/// Gets content subcaption generated based on this element's content.
		/// </summary>
		public string ContentSubcaption
		{
			get
			{
				string str = "";
				// Readings show the package name. Other lectionary content shows a proper's
				// reference. Hymns show the module abbreviation, decoded as UTF-8, and the hymn
				// number. User-written and other sources show a page number.
				switch (ContentSource)
				{
					case LANROTOR.Recordsets.ContentSource.LectionarySupplied:
						if (IsReading)
							str = Package == null ? "" : Package.Name.Trim();
						else if (Package is ProperPackage)
							str = ((ProperPackage)Package).Reference;
						break;
					case LANROTOR.Recordsets.ContentSource.Hymn:
						if (Package is HymnPackage)
						{
							var hymnPackage = (HymnPackage)Package;
							
							str = System.Text.Encoding.UTF8.GetString(hymnPackage.Hymn.Module.Properties["abbreviation"])
								+ " " + hymnPackage.Hymn.number;
							// Stanzas are listed only when fewer than all of them are selected.
							// For example, with 2 of 4 stanzas selected, " sts. " and the mask's
							// text are appended.
							if (hymnPackage.StanzaMask.Count < hymnPackage.Hymn.Stanzas.Count)
							{
								if (hymnPackage.StanzaMask.Count == 1)
									str += " st. " + hymnPackage.StanzaMask;
								else if (hymnPackage.StanzaMask.Count > 1)
									str += " sts. " + hymnPackage.StanzaMask;
							}
						}
						break;
					case LANROTOR.Recordsets.ContentSource.UserWritten:
					default:
						if (pageNumber > 0)
							str += "p" + PageNumber;
						break;
				}

				return str;
			}
		}

		/// <summary>
		/// Gets times subcaption generated based on this element's exclusions, if any.
		/// </summary>
		public string TimesSubcaption
		{
			get
			{
				// Lists the owner's times that are not excluded, joined with ", ". For example,
				// owner times 8:00 and 10:30 with 8:00 excluded give "10:30".
				string[] cultures = Owner.times;
				string str = "";
				string separator = "";
				foreach (string time in cultures)
				{
					if (!IsTimeExcluded(time))
					{
						str += separator + time;
						separator = ", ";
					}
				}
				return str;
			}
		}

		/// <summary>
		/// Gets whether the element has default or custom content.
		/// </summary>
		public bool HasCustomContent
		{
			get {return customSource != ContentSource.None;}
		}

		/// <summary>
		/// Gets/sets the package currently designated to contain the textual and musical content for this element.
		/// </summary>
		public override Package Package
		{
			get
			{
				// This is the custom package while customSource is not None, and the inherited
				// package otherwise. The setter routes writes the same way.
				return customSource != ContentSource.None ? CustomPackage : base.Package;
			}
			set
			{
				if (customSource == ContentSource.None)
					base.Package = value;
				else
					CustomPackage = (Package)value;
			}
		}

		/// <summary>
		/// Sets the specified package, first checking whether this is allowed.
		/// </summary>
		/// <param name="value">The package to set.</param>
		/// <returns>Whether the package was set.</returns>
		public override bool SetPackage(Package value)
		{
			// Custom content skips the base class's checks and always reports success.
			if (customSource == ContentSource.None)
				return base.SetPackage(value);
			else
				CustomPackage = value;

			return true;
		}

		/// <summary>
		/// Gets/sets the source of the content for this element.
		/// </summary>
		public override ContentSource ContentSource
		{
			get
			{
				return customSource == ContentSource.None ? base.ContentSource : customSource;
			}
			set
			{
				// A custom source overrides ContentSource, and writes are ignored while one is
				// active.
				if (customSource == ContentSource.None)
					base.ContentSource = value;
			}
		}

		/// <summary>
		/// Gets the STANDARD list of suggested packages or the CUSTOM list of suggested packages for this element, depending on whether this element has custom content.
		/// </summary>
		public new PackageCollection SuggestedPackages
		{
			// Hides the base property, so callers that hold this element as its base type still
			// see the standard list.
			get {return customSource == ContentSource.None ? base.SuggestedPackages : CustomPackages;}
		}

		/// <summary>
		/// Gets/sets the package currently designated to contain the textual and musical content for this element.
		/// </summary>
		protected Package CustomPackage
		{
			get {return customPackage;}
			set
			{
				if (customPackage != value)
				{
					// The Changed subscription moves with the value, so only the current custom
					// package forwards its changes as AfterPackageChanged. The event is raised
					// only while custom content is active.
					if (customPackage != null)
						customPackage.Changed -= new EventHandler(custompackage_Changed);
					customPackage = value;
					if (customPackage != null)
						customPackage.Changed += new EventHandler(custompackage_Changed);
					if (customSource != ContentSource.None)
						OnAfterPackageChanged(EventArgs.Empty);
				}
			}
		}

		public System.Collections.Generic.Dictionary<string, string> CustomProperties
		{
			get {return customProperties;}
		}

		/// <summary>
		/// Gets a value indicating whether the content of this element can be edited.
		/// </summary>
		public bool IsEditable
		{
			get
			{
				switch (ContentSource)
				{
					case ContentSource.Static:
						// Static content is editable only when there is more than one suggested
						// package to choose from.
						return SuggestedPackages.Count > 1;
					case ContentSource.LectionarySupplied:
						return IsReading || IsCollect || SuggestedPackages.Count > 1;
					case ContentSource.Collect:
						return true;
					case ContentSource.Hymn:
					case ContentSource.UserWritten:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets whether the content of this element requires additional permissions to access.
		/// </summary>
		public bool RequiresPermission
		{
			get
			{
				if (Package == null)
					return false;

				// Permission is checked only for the parts, text and/or music, that the current
				// TextMusic setting actually uses.
				UsedTextMusic usedTextMusic = Package.GetUsedTextMusic(TextMusic);
				return Package.RequiresPermission(usedTextMusic);
			}
		}

		/// <summary>
		/// Gets/sets whether verse numbers should be shown for Scripture texts. Default is NULL, in which case the global setting applies.
		/// </summary>
		public bool? ShowVerseNumbers
		{
			get {return showVerseNumbers;}
			set {showVerseNumbers = value;}
		}

		/// <summary>
		/// Gets/sets whether chant pointing should be shown. Default is NULL, in which case the global setting applies.
		/// </summary>
		public bool? ShowPointing
		{
			get {return showPointing;}
			set {showPointing = value;}
		}
		#endregion

		#region Methods
		public string GetSubcaption()
		{
			// Chooses the subcaption text according to SubcaptionType. Unknown types give an empty
			// string.
			switch (SubcaptionType)
			{
				case SubcaptionType.Content:
					return ContentSubcaption;
				case SubcaptionType.Scripture:
					return Scripture;
				case SubcaptionType.Custom:
					return CustomSubcaption;
				case SubcaptionType.Times:
					return TimesSubcaption;
				default:
					return "";
			}
		}
		
		/// <summary>
		/// Applies the template to the specified HTML at the [Dynamic Content] location.
		/// </summary>
		public string ApplyTemplate(UsedTextMusic utm, string html, bool emptyIfStandardTemplate)
		{
			// Empty input HTML returns an empty string, and a missing template returns the HTML
			// unchanged.
			if (HtmlFormatter.IsEmptyHtml(html))
				return "";
			
			if (TemplatePackage == null)
				return html;

			string template = TemplatePackage.ToHtml(utm);
			int index = template.IndexOf("[Dynamic Content]");
			if (index == -1)
				return emptyIfStandardTemplate ? "" : html; // return empty string to cause template suppression if lower level template is not standard, else return calling HTML
			// Removes everything from the nearest '<' before the marker through the first '>'
			// after it, and inserts the content there. For example, "<P>A <SPAN>[Dynamic
			// Content]</SPAN> B</P>" with input X becomes "<P>A X B</P>". With TemplateHtml only
			// "<P></P>" is left, so the template counts as standard.
			int prevPar = template.LastIndexOf('<', index), nextPar = template.IndexOf('>', index) + 1;
			template = template.Remove(prevPar, nextPar - prevPar);

			if (template.Trim().Equals("<p></p>", StringComparison.InvariantCultureIgnoreCase))
				return emptyIfStandardTemplate ? "" : html;

			template = template.Insert(prevPar, html);

			return template;
		}

		/// <summary>
		/// Indicates whether the specified time is excluded.
		/// </summary>
		public bool IsTimeExcluded(string time)
		{
			foreach (string excludedTime in ExcludedTimes)
				if (excludedTime == time)
					return true;

			return false;
		}

		/// <summary>
		/// Gets a collection of copyrights for the content of this element.
		/// </summary>
		public CopyrightCollection GetCopyrights()
		{
			if (Package == null)
				return new CopyrightCollection();

			UsedTextMusic utm = Package.GetUsedTextMusic(TextMusic);
			CopyrightCollection coll = Package.GetCopyrights(utm);
			return coll;
		}

		/// <summary>
		/// Revert to the default content.
		/// </summary>
		public void Revert()
		{
			// This clears the custom list but leaves the customPackage field as it is.
			customSource = ContentSource.None;
			CustomPackages.Clear();
			OnPropertyChanged(new PropertyChangedEventArgs("ContentSource"));
		}

		public void SubstituteLiturgy()
		{
			// Switches to custom static content with an empty custom list; Package and
			// SuggestedPackages now read the custom storage.
			customSource = ContentSource.Static;
			CustomPackages.Clear();
			OnPropertyChanged(new PropertyChangedEventArgs("ContentSource"));
		}

		public void SubstituteHymn()
		{
			customSource = ContentSource.Hymn;
			CustomPackages.Clear();
			OnPropertyChanged(new PropertyChangedEventArgs("ContentSource"));
		}

		public void WriteMyOwn()
		{
			customSource = ContentSource.UserWritten;
			CustomPackages.Clear();
			OnPropertyChanged(new PropertyChangedEventArgs("ContentSource"));
		}

		public void ConfigurePointingAndVerseNumbers()
		{
			// Writes static Bible settings that other code shares. The element's own value wins,
			// and otherwise the "General" ini values apply, with true as the default. This must
			// run before the package is turned into HTML.
			Bible.ShowChantLines = showPointing != null ? (bool)showPointing : Globals.Ini.GetBool("General", "ShowChantLines", true);
			Bible.ShowVerseNumbers = ShowVerseNumbers != null ? (bool)showVerseNumbers : Globals.Ini.GetBool("General", "ShowVerseNumbers", true);
		}
		#region Export

		/// <summary>
		/// Generates an HTML of this element based on the specified style sheet, music scale, and whether to generate image files in greater dpi.
		/// </summary>
		public string Format(Stylesheet stylesheet, bool htmlHighRes, float musicScale, IFormatter formatter, IProgress e)
		{
			string content;
			StyleCollection styles = stylesheet.styles;
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			string packageContent;
			int linesAfterElement = 0;
			// With the caption hidden and no subcaption, the caption block is skipped entirely.
			bool noContent = (HideCaption && SubcaptionType == SubcaptionType.None);
			Style.Name style;

			if (!noContent)			
			{
				// Heading and rite roles use the Reading1 style, rubrics use the Rubric style, and
				// everything else uses the Caption style.
				if (Role == LANROTOR.Recordsets.Role.Heading || Role == LANROTOR.Recordsets.Role.Rite)
					style = Style.Name.Reading1;
				else if (Role == LANROTOR.Recordsets.Role.Rubric)
					style = Style.Name.Rubric;
				else
					style = Style.Name.Caption;
				builder.Append(formatter.BeginStyle(styles, style, false));

				if (!HideCaption)
				{
					content = HtmlParser.PlainTextToHtml(Name);

					// For hymns the hymn's own name replaces the element name when the hymn is
					// available.
					if (IsHymn && Package is HymnPackage)
					{
						HymnPackage hp = (HymnPackage)Package;
						if (hp.Hymn != null)
							content = hp.Hymn.name;
					}
					content = styles[style].ApplyPrefixSuffix(content, System.Windows.Forms.TextDataFormat.Html);
					if (styles[style].toUpper)
						content = content.ToUpper();
					else if (styles[style].toLower)
						content = content.ToLower();
					content = formatter.AppendHtml(content, styles[style], 1, htmlHighRes, false);

					builder.Append(content);
				}

				content = HtmlParser.PlainTextToHtml(GetSubcaption());
				if (!HtmlFormatter.IsEmptyHtml(content))
				{
					content = styles[Style.Name.Comments].ApplyPrefixSuffix(content, System.Windows.Forms.TextDataFormat.Html);
					builder.Append(formatter.BeginStyle(styles, Style.Name.Comments, true));
					builder.Append(formatter.AppendHtml(content, styles[Style.Name.Comments], musicScale, htmlHighRes, false));
					builder.Append(formatter.EndStyle(true));
				}
				builder.Append(formatter.GetLineBreak());

				builder.Append(formatter.EndStyle(false));

				// The blank-line count after the caption may be replaced below by
				// linesAfterContent if content is rendered.
				linesAfterElement = stylesheet.linesAfterCaption;
			}
			if (Package != null)
			{
				// get proper value
				UsedTextMusic utm = Package.GetUsedTextMusic(TextMusic);
				// A title-only setting renders no body, so the blank-line count stays at the
				// caption value.
				if (utm != UsedTextMusic.TitleOnly)
				{
					ConfigurePointingAndVerseNumbers();

					// The stylesheet can force text-only output for every element.
					if (stylesheet.ForceText)
						utm = UsedTextMusic.Text;

					bool? shouldUseColumns = (IsReading && stylesheet.scriptureInColumns) || (IsHymn && utm == UsedTextMusic.Text && stylesheet.hymnsInColumns);
					// The gutter is reduced by the reading style's paragraph indent and clamped at
					// zero. For example, a gutter of 0.25 with an indent of 0.5 gives 0.
					float gutter = stylesheet.columnGutter - styles[Style.Name.Reading].paragraphIndent;
					if (gutter < 0)
						gutter = 0;

					if (shouldUseColumns == true)
						builder.Append(formatter.BeginColumns(2, gutter));

					builder.Append(formatter.BeginStyle(styles, Style.Name.Reading, false));
					
					Style style2 = styles[Style.Name.Reading];
					style2.additionalStanzasInColumns = stylesheet.hymnsInColumns;
					style2.stanzaColumnsGutter = gutter;

					HymnExportParams exportParams = new HymnExportParams(utm);
					exportParams.style = style2;
					exportParams.htmlHighRes = htmlHighRes;
					exportParams.imageScale = musicScale;
					exportParams.progress = e;
					// When a template is used, it is chosen by the template's own text/music
					// setting, and the package HTML is wrapped through ApplyTemplate.
					if (UseTemplatePackage && TemplatePackage != null)
					{
						UsedTextMusic utm2 = TemplatePackage.GetUsedTextMusic(TextMusic);
						packageContent = ApplyTemplate(utm2, Package.ToHtml(utm), false);
					}
					else
						packageContent = Package.ToHtml(exportParams);
					if (stylesheet.noTables)
						packageContent = HtmlParser.RemoveTables(packageContent);

					builder.Append(formatter.AppendHtml(packageContent, style2, musicScale, htmlHighRes, true));
					builder.Append(formatter.EndStyle(false));
					if (shouldUseColumns == true)
						builder.Append(formatter.EndColumns());

					if (!stylesheet.liturgyCopyrightsInAcknowledgments || IsHymn)
					{
						content = Package.GetCopyrightHtml(utm, true);

						if (!HtmlFormatter.IsEmptyHtml(content))
						{
							builder.Append(formatter.BeginStyle(styles, Style.Name.Copyright, false));
							builder.Append(formatter.GetEmptyLine());
							builder.Append(formatter.AppendHtml(content, styles[Style.Name.Copyright], musicScale, htmlHighRes, true));
							builder.Append(formatter.EndStyle(false));
						}
					}

					linesAfterElement = stylesheet.linesAfterContent;
				}
			}
			if (linesAfterElement > 0)
			{
				builder.Append(formatter.BeginStyle(styles, Style.Name.Reading, false));
				for (int index = 0; index < linesAfterElement; index++)
					builder.Append(formatter.GetEmptyLine());
				builder.Append(formatter.EndStyle(false));
			}
			// Child elements are formatted after this element, with the same settings.
			builder.Append(this.Elements.FormatAll(stylesheet, htmlHighRes, musicScale, formatter, e));

			return builder.ToString();
		}
		#endregion

		#region Serialized Representations
		public override void WriteAttributes(ref Script script)
		{
			base.WriteAttributes(ref script);

			// showDescription is written only when true. ReadAttribute sets it to true whenever
			// the attribute is present.
			if (showDescription)
				script.AddStatement("showDescription");

			script.AddAttribute("textMusic", (int)textMusic);
			script.AddAttribute("slideTemplateID", slideTemplateID.ToString());
			script.AddAttribute("customSubheading", customSubcaption);
			script.AddAttribute("excludedTimes", excludedTimes);
			if (showVerseNumbers != null)
				script.AddAttribute("showVerseNumbers", (bool)showVerseNumbers);
			if (showPointing != null)
				script.AddAttribute("showPointing", (bool)showPointing);
			// The custom source, the selected custom package and each custom list entry are
			// written only when custom content is active. List entries are numbered
			// "customPackage0", "customPackage1" and so on.
			if (customSource != ContentSource.None)
			{
				script.AddAttribute("customSource", (int)customSource);
				if (CustomPackage != null)
					script.AddAttribute("customPackage", CustomPackage.ToAttribute());
				for (int index = 0; index < CustomPackages.Count; index++)
					script.AddAttribute("customPackage" + index, CustomPackages[index].ToAttribute());
			}
			// Unrecognised attributes that were read earlier are written back unchanged.
			foreach (string key in customProperties.Keys)
				script.AddAttribute(key, customProperties[key]);
		}

		public override bool ReadAttribute(HtmlAttribute attribute)
		{
			try
			{
				// Fields are set directly, so no change events fire while reading.
				switch (attribute.Name)
				{
					case "showDescription":
						showDescription = true;
						break;
					case "textMusic":
						textMusic = (TextMusic)int.Parse(attribute.Value);
						break;
					case "slideTemplateID":
						slideTemplateID = new Guid(attribute.Value);
						break;
					case "customSubheading":
						customSubcaption = attribute.Value;
						break;
					case "excludedTimes":
						excludedTimes = attribute.Value.Split('|');
						break;
					case "customSource":
						customSource = (ContentSource)int.Parse(attribute.Value);
						break;
					case "customPackage":
						// An exact "customPackage" attribute is the selected custom package.
						// Numbered names fall through to the default case and are added to the
						// list.
						customPackage = Package.FromAttribute(attribute.Value);
						if (customPackage != null)
							customPackage.Changed += new EventHandler(custompackage_Changed);
						break;
					case "showVerseNumbers":
						bool bitb;
						if (bool.TryParse(attribute.Value, out bitb))
							showVerseNumbers = bitb;
						else
							showVerseNumbers = null;
						break;
					case "showPointing":
						bool bitp;
						if (bool.TryParse(attribute.Value, out bitp))
							showPointing = bitp;
						else
							showPointing = null;
						break;
					default:
						// Other names are offered to the base class first. Anything still
						// unclaimed is kept in customProperties. A duplicate key throws from
						// Dictionary.Add, and the handler below logs it.
						if (attribute.Name.StartsWith("customPackage"))
						{
							Package package = Package.FromAttribute(attribute.Value);
							if (package != null)
								CustomPackages.Add(package);
						}
						else if (base.ReadAttribute(attribute))
							break;
						else
							customProperties.Add(attribute.Name, attribute.Value);

						break;
				}
			}
			catch (Exception ex)
			{
				// A parse failure is logged with the attribute's name and value. The method then
				// still returns true, so the attribute counts as handled.
				DebugLog.WriteLine("ServiceElement.ReadAttribute: " + ex.Message);
				DebugLog.WriteLine("subject: " + attribute.Name);
				DebugLog.WriteLine("object: " + attribute.Value);
				DebugLog.WriteLine(ex.StackTrace);
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Gets a string representation of the element.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		#region Event handlers
		/// <summary>
		/// Forwards edits made inside the selected custom package as AfterPackageChanged on this
		/// element.
		/// </summary>
		private void custompackage_Changed(object sender, EventArgs e)
		{
			OnAfterPackageChanged(e);
		}
		#endregion

		/// <summary>
		/// Raises the FamilySet event.
		/// </summary>
		protected override void OnFamilySet(EventArgs e)
		{
			base.OnFamilySet(e);
			// previousOwner is updated only after SetOwner, so OwnerChanged reports the old owner
			// as previous.
			SetOwner(Owner);
			previousOwner = Owner;
		}

		/// <summary>
		/// Raises the OwnerSet event.
		/// </summary>
		protected internal override void OnOwnerSet()
		{
			base.OnOwnerSet();
			SetOwner(Owner);
			previousOwner = Owner;
		}

		/// <summary>
		/// Sets the specified owner as the owner of this element.
		/// </summary>
		/// <param name="owner">The owner.</param>
		private void SetOwner(Service owner)
		{
			if (owner != null)
			{
				// Unless the owner is in internal setting, the text/music setting is reset from
				// the content source: hymn and liturgy elements take the owner's defaults,
				// user-written content is text only, and None is title only.
				if (!owner.InternalSet)
				{
					switch (contentSource)
					{
						case ContentSource.Hymn:
							textMusic = owner.textMusicHymns;
							break;
						case ContentSource.UserWritten:
							textMusic = TextMusic.TextOnly;
							break;
						case ContentSource.None:
							textMusic = TextMusic.TitleOnly;
							break;
						case ContentSource.Static:
						case ContentSource.LectionarySupplied:
							textMusic = owner.textMusicLiturgy;
							break;
					}
				}
			}
			// Runs for null owners too. LoadLectionaryData returns at once in that case, but
			// OwnerChanged is still raised.
			LoadLectionaryData(owner);
			OnOwnerChanged(new OwnerChangedEventArgs(previousOwner, owner));
		}
		#endregion
		#region Event handlers

		private void CustomPackages_PackagesChanged(object sender, EventArgs e)
		{
			OnPropertyChanged(new PropertyChangedEventArgs("CustomPackages"));
		}
		#endregion
	}
}

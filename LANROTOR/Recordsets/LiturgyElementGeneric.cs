/*
 * Defines the generic base for one node of a liturgy's element tree, holding its role, display
 * name, content settings and the package that supplies its content, with child elements held in a
 * collection of the matching type. Each setter raises PropertyChanged only when the value changes,
 * and OnPropertyChanged also passes the change to the containing collection, which bubbles it up
 * to the top collection's ElementPropertyChanged event. Replacing the package goes through
 * SetPackage, which lets BeforePackageChanged cancel the change, moves the package's Changed
 * subscription and then runs OnAfterPackageChanged. WriteAttributes and ReadAttribute turn the
 * element's settings into script tag attributes and back again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using RENVATRA;


using RENVATRA.Recordsets;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;
using LANROTOR;



namespace LANROTOR.Recordsets
{
	public abstract class LiturgyElementGeneric<CollectionT,
		ElementT,
		OwnerT,
		RecordsetT,
		ModuleT> : NodeBase<ElementT, CollectionT>
			where OwnerT		: LiturgyRecordGeneric<ElementT, OwnerT, RecordsetT, CollectionT, ModuleT>, new()
			where ElementT		: LiturgyElementGeneric<CollectionT, ElementT, OwnerT, RecordsetT, ModuleT>, new()
			where CollectionT	: LiturgyElementCollectionGeneric<CollectionT, ElementT, OwnerT, RecordsetT, ModuleT>, new()
			where RecordsetT	: ModuleRecordset<OwnerT, RecordsetT, ModuleT>
			where ModuleT		: Hymnal
	{
		/// <summary>
		/// Display names given by OnAfterPackageChanged to a reading once its package's pericope is
		/// known.
		/// </summary>
		private const string				OldTestament			= "Old Testament Reading";
		private const string				First					= "First Reading";
		private const string				Epistle					= "Epistle";
		private const string				Second					= "Second Reading";

		protected Role						role;
		protected bool						replaceable				= false;
		protected bool						canSubstituteHymn		= false;
		protected bool						rewriteable				= false;
		protected bool						hideCaption				= false;
		protected ContentSource				contentSource			= ContentSource.None;
		protected SubcaptionType			subcaptionType			= SubcaptionType.None;
		protected Season[]					seasonsToHide			= new Season[0];
		protected bool						silentRemoval			= false;
		protected string					lectionaryField			= "";
		protected int						pageNumber				= 0;
		protected Guid						roleID					= Guid.Empty;
		protected string					scripture				= "";
		protected Package					templatePackage			= null;
		protected Package					package					= null;
		/// <summary>
		/// Each element owns its own collection; the constructor subscribes to it so that adding or
		/// removing suggestions raises PropertyChanged for "SuggestedPackages".
		/// </summary>
		private PackageCollection			suggestedPackages		= new PackageCollection();
		
		protected bool						isOptionSelected		= false;

		public abstract Role Role
		{
			get;
			set;
		}

		public LiturgyElementGeneric()
		{
			suggestedPackages.PackagesChanged +=new EventHandler(suggestedPackages_PackagesChanged);
		}

		// When the package gets changed.
		public event EventHandler AfterPackageChanged;
		public event PackageCancelEventHandler BeforePackageChanged;
		public event EventHandler OptionSelectedChanged;
		public event EventHandler OwnerChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Before anyone is notified, a reading whose lectionary field is "Old Testament" or
		/// "Epistle" is renamed from its package's pericope. For example, book 40 or higher gives
		/// "First Reading" and book 39 gives "Old Testament Reading"; on the Epistle field, book 44
		/// gives "Second Reading" and book 45 gives "Epistle". An invalid pericope leaves the name
		/// alone.
		/// </summary>
		protected virtual void OnAfterPackageChanged(EventArgs e)
		{
			if (LectionaryField == "Old Testament" && package != null)
			{
				Pericope pericope = new Pericope(package.Name);
				if (pericope.IsValid)
					Name = (pericope.Book >= 40) ? First : OldTestament;
			}
			if (LectionaryField == Epistle && package != null)
			{
				Pericope pericope = new Pericope(package.Name);
				if (pericope.IsValid)
					Name = (pericope.Book <= 44) ? Second : Epistle;
			}
			if (AfterPackageChanged != null)
				AfterPackageChanged(this, e);
			// The family's OnElementPackageChanged passes the event up through any parent
			// collections until it reaches the top one.
			if (Family != null)
				Family.OnElementPackageChanged(new CustomTreeViewEventArgs(this));
			OnPropertyChanged(new PropertyChangedEventArgs("Package"));
		}
		protected virtual void OnBeforePackageChanged(PackageCancelEventArgs e)
		{
			if (BeforePackageChanged != null)
				BeforePackageChanged(this, e);
		}
		private void OnOptionSelectedChanged(EventArgs e)
		{
			if (OptionSelectedChanged != null)
				OptionSelectedChanged(this, e);
		}
		private void OnOwnerChanged(EventArgs e)
		{
			if (OwnerChanged != null)
				OwnerChanged(this, e);
		}
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
			if (Family != null)
				Family.OnNodePropertyChanged(new NodePropertyChangedEventArgs(this, e.PropertyName));
		}

		/// <summary>
		/// Null for an element not yet in a collection; otherwise the collection finds the owner by
		/// climbing parent elements to the top collection's stored owner.
		/// </summary>
		public OwnerT Owner
		{
			get	{ return (Family == null) ? (OwnerT)null : Family.Owner; }
		}

		public CollectionT Elements
		{
			get { return Nodes; }
		}

		public bool IsInRite
		{
			get	{ return Parent != null && Parent.Role == Role.Rite; }
		}

		public bool IsOptionGroup
		{
			get { return Role == Role.Options; }
		}

		public bool IsOption
		{
			get	{ return Parent != null && Parent.IsOptionGroup; }
		}

		public bool IsInOption
		{
			get
			{
				// Unlike IsOption, which checks only the direct parent, this walks every ancestor,
				// so an element nested at any depth under an option group counts.
				ElementT elementT = Parent;
				while (elementT != null)
				{
					if (elementT.IsOptionGroup)
						return true;
					elementT = elementT.Parent;
				}
				return false;
			}
		}

		public bool IsInSubheading
		{
			get	{ return Parent != null && Parent.Role == Role.Subheading; }
		}

		public Guid RoleID
		{
			get { return roleID; }
			set
			{
				if (roleID != value)
				{
					roleID = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Role"));
				}
			}
		}

		public string Name
		{
			get { return Text; }
			set { Text = value; }
		}

		public bool Replaceable
		{
			get { return Role.replaceable; }
			set
			{
				if (replaceable != value)
				{
					replaceable = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Replaceable"));
				}
			}
		}

		public bool CanSubstituteHymn
		{
			get { return Role.canSubstituteHymn; }
			set
			{
				if (canSubstituteHymn != value)
				{
					canSubstituteHymn = value;
					OnPropertyChanged(new PropertyChangedEventArgs("CanSubstituteHymn"));
				}
			}
		}

		public bool Rewriteable
		{
			get { return Role.rewriteable; }
			set
			{
				if (rewriteable != value)
				{
					rewriteable = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Rewriteable"));
				}
			}
		}

		public bool HideCaption
		{
			get { return hideCaption; }
			set
			{
				if (hideCaption != value)
				{
					hideCaption = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Hidecaption"));
				}
			}
		}

		public string Scripture
		{
			get { return scripture; }
			set
			{
				if (scripture != value)
				{
					scripture = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Scripture"));
				}
			}
		}

		public virtual ContentSource ContentSource
		{
			get { return contentSource; }
			set
			{
				if (contentSource != value)
				{
					contentSource = value;
					if (!UseLectionaryField)
						lectionaryField = "";
					OnPropertyChanged(new PropertyChangedEventArgs("ContentSource"));
				}
			}
		}

		public SubcaptionType SubcaptionType
		{
			get	{ return subcaptionType; }
			set
			{
				if (subcaptionType != value)
				{
					subcaptionType = value;
					OnPropertyChanged(new PropertyChangedEventArgs("SubcaptionType"));
				}
			}
		}

		public Season[] SeasonsToHide
		{
			get { return seasonsToHide; }
			set
			{
				// The array is replaced and the event raised only when Utilities.ArraysEqual
				// reports a difference, so assigning an equal array does nothing.
				if (!Utilities.ArraysEqual((object[])seasonsToHide, (object[])value))
				{
					seasonsToHide = value;
					OnPropertyChanged(new PropertyChangedEventArgs("SeasonsToHide"));
				}
			}
		}

		public bool SilentRemoval
		{
			get { return silentRemoval; }
			set
			{
				if (silentRemoval != value)
				{
					silentRemoval = value;
					OnPropertyChanged(new PropertyChangedEventArgs("SilentRemoval"));
				}
			}
		}

		public string LectionaryField
		{
			get { return lectionaryField; }
			set
			{
				if (lectionaryField != value)
				{
					lectionaryField = value;
					OnPropertyChanged(new PropertyChangedEventArgs("LectionaryField"));
				}
			}
		}

		public int PageNumber
		{
			get { return pageNumber; }
			set
			{
				if (pageNumber != value)
				{
					pageNumber = value;
					OnPropertyChanged(new PropertyChangedEventArgs("PageNumber"));
				}
			}
		}

		public bool IsOptionSelected
		{
			get	{ return isOptionSelected; }
			set
			{
				// This raises OptionSelectedChanged rather than PropertyChanged, so the change
				// does not bubble to the collection's ElementPropertyChanged.
				if (isOptionSelected != value)
				{
					isOptionSelected = value;
					OnOptionSelectedChanged(EventArgs.Empty);
				}
			}
		}

		public Package TemplatePackage
		{
			get { return templatePackage; }
			set
			{
				// The casts to object make this a reference comparison, even if Package overloads
				// equality.
				if ((object)templatePackage != (object)value)
				{
					templatePackage = value;
					OnPropertyChanged(new PropertyChangedEventArgs("TemplatePackage"));
				}
			}
		}

		public virtual Package Package
		{
			get { return package; }
			set { SetPackage(value); }
		}

		/// <summary>
		/// Returns true when the package is already this exact instance (no events fire) or after a
		/// successful change, and false when a BeforePackageChanged handler cancels. The Package
		/// setter discards this result.
		/// </summary>
		public virtual bool SetPackage(Package value)
		{
			if ((object)package == (object)value)
				return true;
			PackageCancelEventArgs e = new PackageCancelEventArgs(package, value, false);
			OnBeforePackageChanged(e);
			if (e.Cancel)
				return false;
			// The Changed subscription moves to the new package so that later edits to it run
			// OnAfterPackageChanged, and the old package stops notifying this element.
			if (package != null)
				package.Changed -= new EventHandler(package_Changed);
			package = value;
			if (package != null)
				package.Changed += new EventHandler(package_Changed);
			OnAfterPackageChanged(EventArgs.Empty);
			return true;
		}

		public PackageCollection SuggestedPackages
		{
			get { return suggestedPackages; }
		}

		public bool IsReading
		{
			get	{ return (Role.name == "Reading" || Role.name == "Psalm"); }
		}

		public bool IsCollect
		{
			get	{ return ContentSource == ContentSource.LectionarySupplied && LectionaryField == "Collect"; }
		}

		public bool IsCustom
		{
			get	{ return ContentSource == ContentSource.UserWritten; }
		}

		public bool IsHymn
		{
			get	{ return ContentSource == ContentSource.Hymn; }
		}

		public bool IsLiturgy
		{
			get	{ return ContentSource == ContentSource.Liturgy || ContentSource == ContentSource.LectionarySupplied; }
		}

		public bool ExpectsContent
		{
			get	{ return (ContentSource != ContentSource.None); }
		}

		public bool IsEmpty
		{
			get	{ return (Package == null) || Package.IsEmpty; }
		}

		public bool IsUnused
		{
			get	{ return (ExpectsContent && IsEmpty); }
		}

		public bool UseLectionaryField
		{
			get	{ return ContentSource == ContentSource.LectionarySupplied || ContentSource == ContentSource.Collect; }
		}

		public bool UseTemplatePackage
		{
			get	{ return ContentSource == ContentSource.LectionarySupplied || ContentSource == ContentSource.Collect; }
		}

		/// <summary>
		/// The clone receives a new suggestion collection of cloned packages, so it shares no
		/// suggestion instances with this element. If the current package is one of the suggestions
		/// (by reference), the clone's package points to the matching copy, keeping that identity;
		/// otherwise the package is cloned on its own.
		/// </summary>
		public override ElementT Clone()
		{
			ElementT element = base.Clone();
			bool found = false;
			element.suggestedPackages = new PackageCollection();
			foreach (Package packageValue in SuggestedPackages)
			{
				Package clone = packageValue.Clone();
				element.SuggestedPackages.Add(clone);
				if ((object)packageValue == (object)package)
				{
					element.package = clone;
					found = true;
				}
			}
			if(!found && package != null)
				element.package = package.Clone();
			return element;
		}

		public override string ToString()
		{
			return Role.name + ": " + Name;
		}

		/// <summary>
		/// The first call appends a new hymnal element, linked to the owner's id and this element's
		/// RoleID, whose text, text-and-melody and text-and-setting forms all hold the same
		/// placeholder. It saves that element and caches it as the template package; later calls
		/// return the cached package. The field is set directly, so no TemplatePackage change is
		/// raised.
		/// </summary>
		public Package GetCreateTemplatePackage(Hymnal hymnal, OwnerT owner)
		{
			if (templatePackage == null)
			{
				Element element = hymnal.Elements.Append();
				element.liturgyID = owner.id;
				element.roleID = RoleID;
				element.SetText("<P><SPAN CONTENTEDITABLE=FALSE DISABLED HIDEFOCUS=true UNSELECTABLE=On>[Dynamic Content]</SPAN></P>");
				element.SetTextAndMelody("<P><SPAN CONTENTEDITABLE=FALSE DISABLED HIDEFOCUS=true UNSELECTABLE=On>[Dynamic Content]</SPAN></P>");
				element.SetTextAndSetting("<P><SPAN CONTENTEDITABLE=FALSE DISABLED HIDEFOCUS=true UNSELECTABLE=On>[Dynamic Content]</SPAN></P>");
				element.Save();
				templatePackage = new ElementPackage(element);
			}
			return templatePackage;
		}

		/// <summary>
		/// Empty hook, called by the collection for each element in its tree whenever the
		/// collection's owner or parent is set.
		/// </summary>
		protected internal virtual void OnOwnerSet()
		{
		}

		void package_Changed(object sender, EventArgs e)
		{
			OnAfterPackageChanged(e);
		}

		void suggestedPackages_PackagesChanged(object sender, EventArgs e)
		{
			OnPropertyChanged(new PropertyChangedEventArgs("SuggestedPackages"));
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// Name is reported before the base class handles the text change.
			OnPropertyChanged(new PropertyChangedEventArgs("Name"));
			base.OnTextChanged(e);
		}

		public virtual void WriteAttributes(ref Script script)
		{
			// roleID and display are always written; the next four are written only when set, and
			// isOptionSelected only when the parent is an option group.
			script.AddAttribute("roleID", roleID.ToString());
			script.AddAttribute("display", Script.PreSaveSpecialCharacters(Name));
			script.AddStatementIf("hideTitle", hideCaption);
			script.AddAttributeIf("pageNumber", pageNumber, (pageNumber != 0));
			script.AddAttributeIf("isOptionSelected", isOptionSelected.ToString(), IsOption);
			script.AddAttributeIf("scripture", scripture, (scripture.Length > 0));

			// do not write unless different from default values
			if (Role.IsDefault)
				return;
			script.AddStatementIf("replaceable", replaceable);
			script.AddStatementIf("canSubstituteHymn", canSubstituteHymn);
			script.AddStatementIf("rewriteable", rewriteable);
			script.AddAttribute("contentSource", (int)contentSource);
			script.AddAttribute("subheadingType", (int)subcaptionType);
			// Season names are joined with '|', for example two seasons A and B give "A|B", and an
			// empty array gives an empty attribute.
			string seasonsString = "", delimiter = "";
			foreach (Season season in seasonsToHide)
			{
				seasonsString = seasonsString + delimiter + season.name;
				delimiter = "|";
			}
			script.AddAttribute("seasonsToHide", seasonsString);
			script.AddStatementIf("silentRemoval", silentRemoval);
			if (UseLectionaryField)
				script.AddAttribute("lectionaryField", lectionaryField);
			if (templatePackage != null)
				script.AddAttribute("templatePackage", templatePackage.ToAttribute());
			if (package != null)
				script.AddAttribute("package", package.ToAttribute());
			// Suggestions are written as package0, package1 and so on, which ReadAttribute's
			// default branch reads back because their names start with "package".
			for (int i = 0; i < SuggestedPackages.Count; ++i)
				script.AddAttribute("package" + i.ToString(), SuggestedPackages[i].ToAttribute());
		}

		/// <summary>
		/// Fields are set directly, so loading raises no change events except for display, which
		/// goes through Name and OnTextChanged. Returns true for a recognised attribute; an unknown
		/// name, or one whose value fails to parse, gives false, and parse failures are logged.
		/// </summary>
		public virtual bool ReadAttribute(HtmlAttribute attribute)
		{
			try
			{
				switch (attribute.Name)
				{
					case "replaceable":			replaceable = true; break;
					case "canSubstituteHymn":	canSubstituteHymn = true; break;
					case "rewriteable":			rewriteable = true; break;
					case "hideTitle":			hideCaption = true; break;
					case "roleID":
						// A Guid in its usual hyphenated form is 36 characters long, so any
						// shorter value falls back to Guid.Empty instead of throwing.
						if (attribute.Value.Length >= 36)
							roleID = new Guid(attribute.Value);
						else
							roleID = Guid.Empty;
						break;
					case "display":				Name = Script.PreLoadSpecialCharacters(attribute.Value); break;
					case "contentSource":		contentSource = (ContentSource)(int.Parse(attribute.Value)); break;
					case "subheadingType":		subcaptionType = (SubcaptionType)int.Parse(attribute.Value); break;
					case "lectionaryField":
						int lectionaryFieldInt;
						// A number is read as a LectionaryFieldObselete value, and underscores in
						// its member name become spaces, so a member named A_B becomes "A B"; any
						// other text is stored as it stands.
						if (int.TryParse(attribute.Value, out lectionaryFieldInt))
							lectionaryField = ((LectionaryFieldObselete)lectionaryFieldInt).ToString().Replace("_", " ");
						else
							lectionaryField = attribute.Value;
						break;
					case "seasonsToHide":
						// An empty value (no season) gives an empty array.
						string[] values = attribute.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						seasonsToHide = new Season[values.Length];
						for (int i = 0; i < values.Length; ++i)
							seasonsToHide[i] = Season.Parse(values[i]);
						break;
					case "silentRemoval":		silentRemoval = true; return false;
					case "pageNumber":			pageNumber = int.Parse(attribute.Value); break;
					case "isOptionSelected":	isOptionSelected = bool.Parse(attribute.Value); break;
					case "scripture":			scripture = attribute.Value; break;
					case "templatePackage":		templatePackage = Package.FromAttribute(attribute.Value); return true;
					case "package":
						package = Package.FromAttribute(attribute.Value);
						// Since the field is set without SetPackage, the Changed subscription has
						// to be added here.
						if (package != null)
							package.Changed += new EventHandler(package_Changed);
						break;
					default:
						// The exact name "package" is matched by its own case above, so only
						// numbered suggestion names reach this branch.
						if (attribute.Name.StartsWith("package"))
						{
							Package p = LANROTOR.Package.FromAttribute(attribute.Value);
							if (p != null)
								SuggestedPackages.Add(p);
							return true;

						}
						return false;
				}
				return true;
			}
			catch (Exception e)
			{
				DebugLog.WriteLine("ElementT.ReadAttribute: " + e.Message);
				DebugLog.WriteLine("subject: " + attribute.Name);
				DebugLog.WriteLine("object: " + attribute.Value);
				DebugLog.WriteLine(e.StackTrace);
				return false;
			}
		}
	}
}

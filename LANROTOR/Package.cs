using System;
using System.Collections.ObjectModel;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR {
    public abstract class Package {
        /// <summary>
        /// These fields are static, so every package shares one set; ElementPackage looks its
        /// elements up in Hymnals.
        /// </summary>
        public static HymnalCollection Hymnals;
        public static LectionaryCollection Lectionaries;
        public static UserModule User;
        public static SystemModule System;
        public static Bible Bible;

        /// <summary>
        /// Starts as an empty collection so Permissions is not null for a package that never calls
        /// SetPermissions. The PermissionChanged subscription is made only inside SetPermissions.
        /// </summary>
        private PackagePermissionCollection permissions = new PackagePermissionCollection();

        /// <summary>
        /// Each subclass defines its own equality; GetHashCode below falls back to reference
        /// identity unless a subclass overrides it too.
        /// </summary>
        public abstract override bool Equals(Object value);

        public abstract String Name { get; }

        public abstract UsedTextMusic GetUsedTextMusic(TextMusic textMusic);

        public abstract AuthorCollection GetAuthors(UsedTextMusic utm);

        public abstract CopyrightCollection GetCopyrights(UsedTextMusic utm);

        public abstract String ToHtml(HymnExportParams hep);

        public abstract String ToAttribute();

        /// <summary>
        /// Subclasses use this to report that there is nothing to render, such as blank HTML or an
        /// element that can't be resolved.
        /// </summary>
        public abstract bool IsEmpty { get; }

        /// <summary>
        /// Moves the Changed forwarding from the old collection to the new one, so only edits in
        /// the current collection raise Changed. Null is accepted; Permissions then returns null
        /// and nothing is subscribed.
        /// </summary>
        protected void SetPermissions(PackagePermissionCollection permissions) {
            if (this.permissions != null) {
                this.permissions.PermissionChanged -= permissions_PermissionChanged;
            }

            this.permissions = permissions;

            if (this.permissions != null) {
                this.permissions.PermissionChanged += permissions_PermissionChanged;
            }
        }

        /// <summary>
        /// Re-raises a permission edit as a change to the package itself, so listeners watching
        /// only the package still see it.
        /// </summary>
        private void permissions_PermissionChanged(Object sender, EventArgs e) {
            OnChanged(e);
        }

        /// <summary>
        /// Dispatches on the leading keyword that each subclass's ToAttribute writes, for example
        /// "html,Title,&lt;p&gt;..&lt;/p&gt;," goes to HtmlPackage.FromAttribute. Each subclass
        /// parser checks the first field exactly and may itself return null.
        /// </summary>
        public static Package FromAttribute(String attribute) {
            if (attribute.StartsWith("html")) {
                return HtmlPackage.FromAttribute(attribute);
            }
            if (attribute.StartsWith("reading")) {
                return ReadingPackage.FromAttribute(attribute);
            }
            if (attribute.StartsWith("proper")) {
                return ProperPackage.FromAttribute(attribute);
            }
            if (attribute.StartsWith("element")) {
                return ElementPackage.FromAttribute(attribute);
            }
            if (attribute.StartsWith("hymn")) {
                return HymnPackage.FromAttribute(attribute);
            }
            if (attribute.StartsWith("collect")) {
                return CollectPackage.FromAttribute(attribute);
            }
            if (attribute.StartsWith("psalmtone")) {
                return PsalmTonePackage.FromAttribute(attribute);
            }

            // An unrecognized keyword yields null rather than an exception, so callers must check
            // the result.
            return null;
        }

        public event EventHandler Changed;

        /// <summary>
        /// Copying the handler field into a local first is not done here, so the null check and the
        /// call read the event field separately.
        /// </summary>
        protected virtual void OnChanged(EventArgs e) {
            if (Changed != null) {
                Changed(this, e);
            }
        }

        public override String ToString() {
            return Name;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference fields such as the permission
        /// collection and any cached objects are shared with the original.
        /// </summary>
        public virtual Package Clone() {
            return (Package)MemberwiseClone();
        }

        /// <summary>
        /// Uses object identity; subclasses that compare by value override this alongside Equals.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /* Converts the results of ToHtml to RTF. */
        public virtual String ToRtf(HymnExportParams hep) {
            // Renders HTML first and converts it with the style, image scale and page width from
            // the export parameters, so subclasses that override only ToHtml get RTF for free.
            return RENVATRA.Dialogs.Html.HtmlParser.HtmlToRtf(ToHtml(hep), hep.style, hep.imageScale, hep.pageWidth, 1);
        }

        public PackagePermissionCollection Permissions {
            get { return permissions; }
        }

        public PermissionCollection GetPermissions(UsedTextMusic utm) {
            CopyrightCollection copyrights = GetCopyrights(utm);
            PermissionCollection permissions = new PermissionCollection();

            foreach (Copyright copyright in copyrights) {
                permissions.Add(Permissions[copyright]);
            }

            return permissions;
        }

        public bool HasPermission(UsedTextMusic utm) {
            CopyrightCollection copyrights = GetCopyrights(utm);

            foreach (Copyright copyright in copyrights) {
                if (!Permissions[copyright].IsObtained) {
                    return false;
                }
            }

            return true;
        }

        public bool RequiresPermission(UsedTextMusic utm) {
            CopyrightCollection copyrights = GetCopyrights(utm);

            foreach (Copyright copyright in copyrights) {
                if (Permissions[copyright].IsRequired) {
                    return true;
                }
            }

            return false;
        }

        public bool IsCopyrighted(UsedTextMusic utm) {
            CopyrightCollection copyrights = GetCopyrights(utm);

            foreach (Copyright copyright in copyrights) {
                if (copyright.CopyrightHolder != CopyrightHolder.Empty && copyright.CopyrightHolder != CopyrightHolder.PublicDomain) {
                    return true;
                }
            }

            return false;
        }

        public Collection<CHCopyrights> GetCHCopyrightsCollection(TextMusic textMusic) {
            return GetCHCopyrightsCollection(GetUsedTextMusic(textMusic));
        }

        public Collection<CHCopyrights> GetCHCopyrightsCollection(UsedTextMusic utm) {
            Collection<CHCopyrights> chCopyrightss = new Collection<CHCopyrights>();

            foreach (Copyright copyright in GetCopyrights(utm)) {
                Permission permission = Permissions[copyright];
                if (!permission.IsRequired) {
                    continue;
                }

                {
                    // Linear search for an existing group with the same holder; a new group is
                    // created only when none matches.
                    bool found = false;

                    foreach (CHCopyrights chCopyrights in chCopyrightss) {
                        if (chCopyrights.copyrightHolder == copyright.CopyrightHolder) {
                            chCopyrights.copyrights.Add(copyright);
                            chCopyrights.permissions.Add(permission);
                            found = true;
                            break;
                        }
                    }

                    if (!found) {
                        CHCopyrights chCopyrights = new CHCopyrights();
                        chCopyrights.copyrightHolder = copyright.CopyrightHolder;
                        chCopyrights.copyrights.Add(copyright);
                        chCopyrights.permissions.Add(permission);
                        chCopyrightss.Add(chCopyrights);
                    }
                }
            }

            /* Combine administratively related copyright holders. */
            bool restart;
            // Shared by the merge loop below so the index of the moved entry can be used for both
            // parallel lists.
            int i;

            do {
                restart = false;

                foreach (CHCopyrights chCopyrights in chCopyrightss) {
                    foreach (Copyright copyright in chCopyrights.copyrights) {
                        if (copyright.Administrator) {
                            foreach (CHCopyrights otherChCopyrights in chCopyrightss) {
                                if (chCopyrights != otherChCopyrights) {
                                    for (i = 0; i < otherChCopyrights.copyrights.Count; i++) {
                                        if (otherChCopyrights.copyrights[i].GetPrefix() == copyright.GetPrefix()) {
                                            chCopyrights.copyrights.Add(otherChCopyrights.copyrights[i]);
                                            chCopyrights.permissions.Add(otherChCopyrights.permissions[i]);
                                            // Removal happens after both Adds and at the same
                                            // index i, keeping otherChCopyrights' two lists
                                            // aligned.
                                            otherChCopyrights.copyrights.RemoveAt(i);
                                            otherChCopyrights.permissions.RemoveAt(i);
                                            // Setting restart unwinds every enclosing loop through
                                            // the break checks below, so no enumerator continues
                                            // over a modified list.
                                            restart = true;
                                            break;
                                        }
                                    }
                                    if (restart) {
                                        break;
                                    }
                                }
                            }

                            if (restart) {
                                break;
                            }
                        }
                    }

                    if (restart) {
                        break;
                    }
                }
            } while (restart);

            {
                /* Remove copyright holders with no copyrights. */
                int x = 0;
                // Index-based removal: x advances only when nothing is removed, because RemoveAt
                // shifts the next group into slot x.
                while (x < chCopyrightss.Count) {
                    if (chCopyrightss[x].copyrights.Count == 0) {
                        chCopyrightss.RemoveAt(x);
                    }
                    else {
                        x++;
                    }
                }

                /* Create copyright copyrightLines. */
                foreach (CHCopyrights chCopyrights in chCopyrightss) {
                    chCopyrights.copyrightLines = new String[chCopyrights.copyrights.Count];
                    for (int n = 0; n < chCopyrights.copyrights.Count; n++) {
                        StanzaCollection stanzaMask = this is HymnPackage ? ((HymnPackage)this).StanzaMask : null;
                        chCopyrights.copyrightLines[n] = chCopyrights.copyrights[n].ToString(true, stanzaMask);
                    }
                }

                return chCopyrightss;
            }
        }

        /// <summary>
        /// Convenience overload that wraps the chosen text or music mode in default export
        /// parameters.
        /// </summary>
        public String ToHtml(UsedTextMusic utm) {
            return ToHtml(new HymnExportParams(utm));
        }

        /// <summary>
        /// Same as above, but applies the given style before the RTF conversion.
        /// </summary>
        public String ToRtf(UsedTextMusic utm, RENVATRA.Style style) {
            HymnExportParams hep = new HymnExportParams(utm);
            hep.style = style;
            return ToRtf(hep);
        }

        public virtual String GetAuthorHtml(UsedTextMusic utm) {
            return GetAuthors(utm).GetHtml();
        }

        public String GetCopyrightHtml(UsedTextMusic utm, bool includePermission) {
            return GetCopyrightHtml(utm, includePermission, true);
        }

        /// <summary>
        /// Permission text is included only when includePermission is true, by passing this
        /// package's collection instead of null.
        /// </summary>
        public virtual String GetCopyrightHtml(UsedTextMusic utm, bool includePermission, bool lineBreaks) {
            return GetCopyrights(utm).GetHtml(null, includePermission ? Permissions : null, lineBreaks);
        }
    }

    public sealed class PackagePermissionCollection {
        private PermissionCollection permissions = new PermissionCollection();

        public event EventHandler PermissionChanged;

        private void OnPermissionChanged(EventArgs e) {
            if (PermissionChanged != null) {
                PermissionChanged(this, e);
            }
        }

        public Permission this[Copyright copyright] {
            get {
                foreach (Permission permission in permissions) {
                    if (permission.copyrightID == copyright.id) {
                        permission.copyright = copyright;
                        return permission;
                    }
                }
                {
                    Permission permission = new Permission(copyright);
                    permission.Changed += permission_Changed;
                    permissions.Add(permission);
                    return permission;
                }
            }
            set {
                for (int x = 0; x < permissions.Count; x++) {
                    if (permissions[x].copyrightID == copyright.id) {
                        permissions[x] = value;
                        return;
                    }
                }

                value.copyrightID = copyright.id;
                if (copyright.CopyrightHolder == CopyrightHolder.PublicDomain) {
                    value.PermissionType = PermissionType.Public;
                }
                permissions.Add(value);
            }
        }

        private void permission_Changed(Object sender, EventArgs e) {
            OnPermissionChanged(e);
        }

        /// <summary>
        /// Writes only entries that have an id, are obtained and are not Auto. Each is
        /// "id.type.licenseName.licenseNumber"; for example type Public, license "A.B" and number
        /// "12" become "{guid}.Public.A&lt;period&gt;B.12". Guid.ToString uses hyphens, not
        /// periods, so the id never splits.
        /// </summary>
        public String ToAttribute() {
            String attribute = "";
            String delimiter = "";

            foreach (Permission permission in permissions) {
                if (permission.copyrightID != Guid.Empty && permission.IsObtained && permission.permissionType != PermissionType.Auto) {
                    // Periods in the license name become "<period>" so the "." field split in
                    // ParseAttribute holds; every "|" is stripped from the entry because it
                    // separates entries.
                    attribute += delimiter + String.Format("{0}.{1}.{2}.{3}", permission.copyrightID.ToString(), permission.permissionType, permission.licenseName.Replace(".", "<period>"), permission.licenseNumber).Replace("|", "");
                    delimiter = "|";
                }
            }

            return attribute;
        }

        /// <summary>
        /// Reverses ToAttribute. Entries with fewer than four "." fields are skipped, so an empty
        /// string yields an empty collection.
        /// </summary>
        public static PackagePermissionCollection ParseAttribute(String value) {
            PackagePermissionCollection packagePermissions = new PackagePermissionCollection();

            String[] permissions;
            String[] permissionInfo;
            Permission permission;

            /* Parse package permission values. */
            permissions = value.Split('|');

            foreach (String permissionAttribute in permissions) {
                /* Require all copyright permission values. */
                permissionInfo = permissionAttribute.Split(".".ToCharArray());
                // Four or more fields are accepted; any fields after the fourth are ignored.
                if (permissionInfo.Length >= 4) {
                    try {
                        permission = new Permission();
                        permission.copyrightID = new Guid(permissionInfo[0]);
                        permission.permissionType = (PermissionType)Enum.Parse(typeof(PermissionType), permissionInfo[1]);
                        // Auto entries are dropped, matching ToAttribute, which never writes them.
                        if (permission.permissionType == PermissionType.Auto) {
                            continue;
                        }
                        permission.licenseName = permissionInfo[2].Replace("<period>", ".");
                        permission.licenseNumber = permissionInfo[3];

                        permission.Changed += packagePermissions.permission_Changed;
                        packagePermissions.permissions.Add(permission);
                    }
                    catch (Exception exc) {
                        // A bad Guid or an unknown permission type discards only that entry, logs
                        // it and continues with the rest.
                        RENVATRA.DebugLog.WriteLine("Packages.ParseAttribute: " + exc.Message);
                    }
                }
            }

            return packagePermissions;
        }
    }

    public class HtmlPackage : Package {
        public String name;
        public String html;

        public HtmlPackage() {
            name = "";
            html = "";
        }

        public HtmlPackage(String name, String html) {
            this.name = name;
            this.html = html;
        }

        public override bool Equals(Object value) {
            return value is HtmlPackage && name == ((HtmlPackage)value).name && html == ((HtmlPackage)value).html;
        }

        public override int GetHashCode() {
            return name.GetHashCode() ^ html.GetHashCode();
        }

        /// <summary>
        /// Empty when there is no name, or when HtmlFormatter judges the HTML to be blank.
        /// </summary>
        public override bool IsEmpty {
            get {
                return name.Length == 0 || HtmlFormatter.IsEmptyHtml(html);
            }
        }

        public override String Name {
            get { return name; }
        }

        /// <summary>
        /// Indeterminate and Null are treated as TextOnly. All three text-capable requests give
        /// Text when there is HTML and TitleOnly when it is blank.
        /// </summary>
        public override UsedTextMusic GetUsedTextMusic(TextMusic textMusic) {
            if (textMusic == TextMusic.Indeterminate || textMusic == TextMusic.Null) {
                textMusic = TextMusic.TextOnly;
            }
            switch (textMusic) {
                case TextMusic.MelodyPreferred:
                case TextMusic.SettingPreferred:
                    if (HtmlFormatter.IsEmptyHtml(html)) {
                        return UsedTextMusic.TitleOnly;
                    }
                    else {
                        return UsedTextMusic.Text;
                    }

                case TextMusic.TextOnly:
                    if (HtmlFormatter.IsEmptyHtml(html)) {
                        return UsedTextMusic.TitleOnly;
                    }
                    else {
                        return UsedTextMusic.Text;
                    }

                // Any other requested mode falls back to TitleOnly, since this package has no
                // music.
                default:
                    return UsedTextMusic.TitleOnly;
            }
        }

        /// <summary>
        /// Only the Text mode returns content; TitleOnly and every other mode give an empty string.
        /// </summary>
        public override String ToHtml(HymnExportParams hep) {
            if (hep.utm == UsedTextMusic.Text) {
                return html;
            }
            else {
                return "";
            }
        }

        public override AuthorCollection GetAuthors(UsedTextMusic utm) {
            return new AuthorCollection();
        }

        public override CopyrightCollection GetCopyrights(UsedTextMusic utm) {
            return new CopyrightCollection();
        }

        public override String ToAttribute() {
            // Commas separate fields in the attribute, so they are escaped as "&comma;" before the
            // other special characters are encoded. FromAttribute undoes these steps in reverse
            // order.
            String attribName = name.Replace(",", "&comma;");
            String attribHtml = html.Replace(",", "&comma;");

            attribName = Script.PreSaveSpecialCharacters(attribName);
            attribHtml = Script.PreSaveSpecialCharacters(attribHtml);

            // Fields are keyword, name, HTML and the permission list, which may be empty, leaving
            // a trailing comma.
            return String.Format("html,{0},{1},{2}", attribName, attribHtml, Permissions.ToAttribute());
        }

        /// <summary>
        /// The "&amp;comma;" escaping in ToAttribute keeps the split at exactly these fields: name,
        /// HTML and optional permissions.
        /// </summary>
        public static HtmlPackage FromAttribute(String attribute) {
            String[] args = attribute.Split(",".ToCharArray());
            if (args[0] == "html") {
                HtmlPackage package = new HtmlPackage();
                package.name = Script.PreLoadSpecialCharacters(args[1]);
                package.name = package.name.Replace("&comma;", ",");
                package.html = Script.PreLoadSpecialCharacters(args[2]);
                package.html = package.html.Replace("&comma;", ",");
                // Permissions are read only when exactly four fields are present; otherwise the
                // default empty collection stays.
                if (args.Length == 4) {
                    package.SetPermissions(PackagePermissionCollection.ParseAttribute(args[3]));
                }
                return package;
            }
            return null;
        }
    }

    /// <summary>
    /// An HtmlPackage that also carries a Reference string and passes its HTML through the Bible
    /// display preferences when rendered.
    /// </summary>
    public class ProperPackage : HtmlPackage {
        /// <summary>
        /// Not part of Equals or GetHashCode, so two propers with different references but the same
        /// name and HTML compare equal.
        /// </summary>
        public String Reference = "";

        public ProperPackage() {
            name = "";
            html = "";
        }

        public ProperPackage(String name, String reference, String html) {
            this.name = name;
            Reference = reference;
            this.html = html;
        }

        public override bool Equals(Object value) {
            return value is ProperPackage && name == ((ProperPackage)value).name && html == ((ProperPackage)value).html;
        }

        public override int GetHashCode() {
            return name.GetHashCode() ^ html.GetHashCode();
        }

        /// <summary>
        /// Same mode rule as HtmlPackage, but the text is rewritten by Bible.ApplyPreferences on
        /// every call rather than stored that way.
        /// </summary>
        public override String ToHtml(HymnExportParams hep) {
            if (hep.utm == UsedTextMusic.Text) {
                return ApplyPreferences(html);
            }
            else {
                return "";
            }
        }

        private String ApplyPreferences(String html) {
            return LANROTOR.Recordsets.Bible.ApplyPreferences(html);
        }

        public override String ToAttribute() {
            String attribName = name.Replace(",", "&comma;");
            String attribHtml = html.Replace(",", "&comma;");
            String attribReference = Reference.Replace(",", "&comma;");

            attribName = Script.PreSaveSpecialCharacters(attribName);
            attribHtml = Script.PreSaveSpecialCharacters(attribHtml);
            attribReference = Script.PreSaveSpecialCharacters(attribReference);

            // The fourth field holds the Reference, so unlike HtmlPackage no permission list is
            // written.
            return String.Format("proper,{0},{1},{2}", attribName, attribHtml, attribReference);
        }

        /// <summary>
        /// Mirrors ToAttribute: the fourth field, when present, is unescaped into Reference, and
        /// permissions are never parsed.
        /// </summary>
        public static new ProperPackage FromAttribute(String attribute) {
            String[] args = attribute.Split(",".ToCharArray());
            if (args[0] == "proper") {
                ProperPackage package = new ProperPackage();
                package.name = Script.PreLoadSpecialCharacters(args[1]);
                package.name = package.name.Replace("&comma;", ",");
                package.html = Script.PreLoadSpecialCharacters(args[2]);
                package.html = package.html.Replace("&comma;", ",");
                if (args.Length == 4) {
                    package.Reference = Script.PreLoadSpecialCharacters(args[3]);
                    package.Reference = package.Reference.Replace("&comma;", ",");
                }
                return package;
            }
            return null;
        }
    }

    /// <summary>
    /// Renders like ProperPackage, with Bible preferences applied, but serializes like HtmlPackage,
    /// with permissions in the fourth field and no reference.
    /// </summary>
    public sealed class ReadingPackage : ProperPackage {
        public ReadingPackage() {
            name = "";
            html = "";
        }

        public ReadingPackage(String name, String html) {
            this.name = name;
            this.html = html;
        }

        public override bool Equals(Object value) {
            return value is ReadingPackage && name == ((ReadingPackage)value).name && html == ((ReadingPackage)value).html;
        }

        public override int GetHashCode() {
            return name.GetHashCode() ^ html.GetHashCode();
        }

        /// <summary>
        /// Delegates to ProperPackage, so reading text gets the same Bible preference processing.
        /// </summary>
        public override String ToHtml(HymnExportParams hep) {
            return base.ToHtml(hep);
        }

        public override String ToAttribute() {
            String attribName = name.Replace(",", "&comma;");
            String attribHtml = html.Replace(",", "&comma;");

            attribName = Script.PreSaveSpecialCharacters(attribName);
            attribHtml = Script.PreSaveSpecialCharacters(attribHtml);

            // The "reading" keyword routes Package.FromAttribute to the parser below rather than
            // to ProperPackage's.
            return String.Format("reading,{0},{1},{2}", attribName, attribHtml, Permissions.ToAttribute());
        }

        /// <summary>
        /// The fourth field is read as a permission list, not a reference.
        /// </summary>
        public static new ReadingPackage FromAttribute(String attribute) {
            String[] args = attribute.Split(",".ToCharArray());
            if (args[0] == "reading") {
                ReadingPackage package = new ReadingPackage();
                package.name = Script.PreLoadSpecialCharacters(args[1]);
                package.name = package.name.Replace("&comma;", ",");
                package.html = Script.PreLoadSpecialCharacters(args[2]);
                package.html = package.html.Replace("&comma;", ",");
                if (args.Length == 4) {
                    package.SetPermissions(PackagePermissionCollection.ParseAttribute(args[3]));
                }
                return package;
            }
            return null;
        }
    }

    public sealed class ElementPackage : Package {
        /// <summary>
        /// Passed by ref to FindElement, so a lookup can update the stored hymnal name.
        /// </summary>
        protected internal String hymnal;
        public Guid id;

        /// <summary>
        /// Resolved lazily from id. While set, the package listens to its Deleted and
        /// AfterFieldChanged events.
        /// </summary>
        private Element cachedElement;

        public ElementPackage(Element element) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }

            Element = element;
        }

        /// <summary>
        /// When nothing is cached but an id is known, the element is looked up again through the
        /// static Hymnals; the result may be null, and a null result is retried on the next read.
        /// </summary>
        public Element Element {
            get {
                if (cachedElement == null && id != Guid.Empty) {
                    cachedElement = Hymnals.FindElement(id, ref hymnal);
                }
                return cachedElement;
            }
            // Null is rejected. The old element's handlers are removed before the new one's are
            // added, so a package never reacts to an element it no longer holds.
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                if (cachedElement != null) {
                    cachedElement.Deleted -= cachedElement_Deleted;
                    cachedElement.AfterFieldChanged -= cachedElement_AfterFieldChanged;
                }
                cachedElement = value;
                // id and hymnal are copied from the element so ToAttribute can serialize the
                // package without touching the element.
                id = cachedElement.id;
                Hymnal hymnal = value.Module;
                // An element with no Module leaves the hymnal name null, which ToAttribute writes
                // as an empty field.
                this.hymnal = hymnal == null ? null : hymnal.Name;
                cachedElement.Deleted += cachedElement_Deleted;
                cachedElement.AfterFieldChanged += cachedElement_AfterFieldChanged;
            }
        }

        /// <summary>
        /// Edits to the element's fields and its deletion both surface as the package's Changed
        /// event.
        /// </summary>
        private void cachedElement_AfterFieldChanged(Object sender, RENVATRA.Recordsets.Record2FieldChangedEventArgs e) {
            OnChanged(EventArgs.Empty);
        }

        private void cachedElement_Deleted(Object sender, EventArgs e) {
            OnChanged(e);
        }

        /// <summary>
        /// Equality and hash depend only on the element id, not on the hymnal name or permissions.
        /// </summary>
        public override bool Equals(Object value) {
            return value is ElementPackage && id == ((ElementPackage)value).id;
        }

        public override int GetHashCode() {
            return id.GetHashCode();
        }

        /// <summary>
        /// True when the element is neither cached nor found by id.
        /// </summary>
        public override bool IsEmpty {
            get {
                return Element == null;
            }
        }

        /// <summary>
        /// Clones the current element, adds the clone to the element's own recordset and wraps it
        /// in a new package. Permissions are not copied to the new package.
        /// </summary>
        public Package Duplicate() {
            Element element = Element;
            Element duplicate = element.Clone();
            element.Recordset.Add(duplicate);
            return new ElementPackage(duplicate);
        }

        public override String Name {
            get {
                return Element != null ? Element.name : "";
            }
        }

        /// <summary>
        /// An unresolved element falls back to TitleOnly; otherwise the element picks the mode.
        /// </summary>
        public override UsedTextMusic GetUsedTextMusic(TextMusic textMusic) {
            if (Element == null) {
                return UsedTextMusic.TitleOnly;
            }
            return Element.GetUsedTextMusic(textMusic);
        }

        public override String ToHtml(HymnExportParams hep) {
            if (Element == null) {
                return "";
            }
            // Text returns plain text, Melody and Setting1 include music scaled by hep.imageScale,
            // and any other mode renders nothing.
            switch (hep.utm) {
                case UsedTextMusic.Text:
                    return Element.GetText();
                case UsedTextMusic.Melody:
                    return Element.GetTextAndMelody(hep.imageScale);
                case UsedTextMusic.Setting1:
                    return Element.GetTextAndSetting(hep.imageScale);
                default:
                    return "";
            }
        }

        public override AuthorCollection GetAuthors(UsedTextMusic utm) {
            if (Element == null) {
                return new AuthorCollection();
            }
            return Element.GetAuthors();
        }

        public override CopyrightCollection GetCopyrights(UsedTextMusic utm) {
            if (Element == null) {
                return new CopyrightCollection();
            }
            return Element.GetCopyrights();
        }

        /// <summary>
        /// Fields are keyword, hymnal name, element id and permission list, matching the parser
        /// below.
        /// </summary>
        public override String ToAttribute() {
            return String.Format("element,{0},{1},{2}", hymnal, id.ToString(), Permissions.ToAttribute());
        }

        /// <summary>
        /// The whole parse sits in a try block, so a malformed Guid or a missing field is logged
        /// and yields null instead of throwing.
        /// </summary>
        public static ElementPackage FromAttribute(String attribute) {
            try {
                String[] args = attribute.Split(",".ToCharArray());
                if (args[0] == "element") {
                    // The hymnal name is passed by ref, so FindElement may correct it before the
                    // new package copies it from the element.
                    Guid id = new Guid(args[2]);
                    String hymnal = args[1];
                    Element element = Hymnals.FindElement(id, ref hymnal);
                    // An id that no hymnal can resolve gives null, so a saved element that has
                    // since been removed is dropped.
                    if (element == null) {
                        return null;
                    }
                    else {
                        ElementPackage package = new ElementPackage(element);
                        // As in HtmlPackage, permissions are parsed only when exactly four fields
                        // are present.
                        if (args.Length == 4) {
                            package.SetPermissions(PackagePermissionCollection.ParseAttribute(args[3]));
                        }
                        return package;
                    }
                }
            }
            catch (Exception exc) {
                RENVATRA.DebugLog.WriteLine("ElementPackage.FromAttribute: " + exc.Message);
            }
            return null;
        }
    }
}

using System;
using System.Data.OleDb;
using System.Text;
using Microsoft.Win32;
using RENVATRA;
using RENVATRA.Recordsets;
using RENVATRA.Dialogs.Html;

namespace LANROTOR.Recordsets
{
	[Serializable()]
	public sealed class Copyright : CreditBase
	{
		public static HymnalCollection Hymnals;

		/// <summary>
		/// Each new instance gets a fresh id, and Clone copies it, so a clone keeps the original's
		/// id.
		/// </summary>
		public System.Guid id = System.Guid.NewGuid();
		
		private CopyrightHolder copyrightHolder = CopyrightHolder.Empty;

		public System.Guid copyrightHolderID = System.Guid.Empty;

		private bool administrator = false;

		public bool Administrator
		{
			get { return administrator; }
			set { administrator = value; }
		}

		public string Origin;

		public Copyright()
		{
		}

		/// <summary>
		/// A text credit checked with validateStanzas needs at least one stanza, and every credit
		/// needs a known holder. A public-domain credit then passes whatever its Origin is, while
		/// any other needs an Origin of exactly four characters.
		/// </summary>
		public bool IsValid(bool validateStanzas)
		{
			if (validateStanzas && (this.Type & CreditType.Text) != 0 && this.Stanzas.Count == 0)
			{
				return false;
			}
			if (this.CopyrightHolder == CopyrightHolder.Empty)
			{
				return false;
			}
			if (this.CopyrightHolder == CopyrightHolder.PublicDomain)
			{
				return true;
			}
			return (this.Origin != null && this.Origin.Length == 4);
		}

		public CopyrightHolder CopyrightHolder
		{
			get
			{
				string errorMsg = "";
				if (this.copyrightHolder == null || this.copyrightHolder == CopyrightHolder.Empty)
				{
					this.copyrightHolder = Copyright.Hymnals.FindCopyrightHolder(this.copyrightHolderID, ref errorMsg);
				}
				return this.copyrightHolder;
			}
			set
			{
				// Null is stored as Empty, and the id is kept in step so the lazy getter and
				// Equals see the same holder.
				if (value == null)
				{
					value = CopyrightHolder.Empty;
				}
				this.copyrightHolder = value;
				this.copyrightHolderID = value.id;
			}
		}

		public override string GetPrefix()
		{
			return this.GetPrefix(null);
		}
		
		public string GetPrefix(StanzaCollection stanzaMask)
		{
			// A type string such as "Text, Music" becomes "Text and Music". A text credit then
			// gains its stanza list, e.g. "Text (1–3) and Music", unless StanzasToString returns
			// nothing.
			string prefix = this.Type.ToString().Replace(", ", " and ");
			if (prefix.StartsWith("Text"))
			{
				string stanzas = this.StanzasToString(stanzaMask);
				if (stanzas.Length > 0)
				{
					prefix = prefix.Replace("Text", "Text (" + stanzas + ")");
				}
			}
			return prefix;
		}

		public override string ToString()
		{
			return this.ToString(true, null);
		}

		public string ToHtml(bool showPrefix, StanzaCollection stanzaMask)
		{
			return RENVATRA.Dialogs.Html.HtmlParser.PlainTextToHtml(this.ToString(showPrefix, stanzaMask));
		}
		
		public string ToString(bool showPrefix, StanzaCollection stanzaMask)
		{
			StringBuilder copyright = new StringBuilder();
			if (showPrefix)
			{
				copyright.Append(this.GetPrefix(stanzaMask));
				copyright.Append(": ");
			}
			// The © sign is written only for a real holder that is neither public domain nor
			// administered. An administered credit shows "admin. " in place of its Origin.
			if (this.CopyrightHolder != CopyrightHolder.PublicDomain && this.CopyrightHolder != CopyrightHolder.Empty && !this.Administrator)
			{
				copyright.Append("© ");
			}
			if (this.Administrator)
			{
				copyright.Append("admin. ");
			}
			else if (this.Origin != null && this.Origin.Length > 0)
			{
				copyright.Append(this.Origin);
				copyright.Append(" ");
			}
			copyright.Append(this.CopyrightHolder.name);
			return copyright.ToString();
		}

		public override bool Equals(object obj)
		{
			Copyright copyright = obj as Copyright;
			if (copyright == null)
			{
				return false;
			}
			// Only Type, holder id and Origin are compared, so id, Administrator and stanzas do
			// not affect equality.
			return (this.Type.Equals(copyright.Type) && this.copyrightHolderID.Equals(copyright.copyrightHolderID) && string.Equals(this.Origin, copyright.Origin));
		}

		public Copyright Clone()
		{
			return (Copyright)this.MemberwiseClone();
		}
	}
}

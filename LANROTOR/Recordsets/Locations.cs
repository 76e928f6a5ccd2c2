/*
 * Recordset of Location records belonging to a user module, read from and written to the Locations
 * table.
 */
using System.Data.OleDb;
using RENVATRA;
using RENVATRA.Recordsets;
using LANROTOR;

namespace LANROTOR.Recordsets {
	public sealed class Locations : ModuleRecordset<Location,Locations,UserModule> {
		/// <summary>
		/// The column list holds every Location schema field except id and the created and modified
		/// ones; any column added to the schema must also be added here.
		/// </summary>
		public Locations(UserModule user)
				: base(user, new string[] { "name", "lectionaryName", "attendanceBracket", "weeklyTimes", "weeklyLiturgyHymnalName", "weeklyLiturgyID", "advent", "adventDay", "adventTimes", "adventLiturgyHymnalName", "adventLiturgyID", "lent", "lentDay", "lentTimes", "lentLiturgyHymnalName", "lentLiturgyID", "textMusicHymns", "textMusicLiturgy", "stylesheetID", "masterSlideTemplateID", "paperWidth", "paperHeight", "folded", "marginLeft", "marginTop", "marginRight", "marginBottom", "slideWidth", "slideHeight" }, "Locations", "") { }
	}
}

/*
 * A recordset of psalm tones for a hymnal, stored under "PsalmTones", whose only default is an
 * Empty placeholder.
 */
using System;


namespace LANROTOR.Recordsets {
	public sealed class PsalmTones : ModuleRecordset<PsalmTone, PsalmTones, Hymnal> {
		/// <summary>
		/// Passes name alone when the hymnal is opened Normal and is not a user hymnal; otherwise
		/// passes order, then name.
		/// </summary>
		public PsalmTones(Hymnal hymnal) : base(
			hymnal,
			hymnal.OpenMode == ModuleOpenMode.Normal && !hymnal.IsUser ? new string[] { 
				"name"
			} : new string[] { 
				"order",
				"name"
			},
			"PsalmTones"
		) {}

		protected override PsalmTone[] CreateDefaults() {
            // Creating the defaults also fills the static PsalmTone.Empty, with a Guid.Empty id.
            PsalmTone.Empty = new PsalmTone();
            PsalmTone.Empty.id = Guid.Empty;
            PsalmTone.Empty.name = "Empty";

            return new PsalmTone[]{PsalmTone.Empty};
        }

        public override bool HasStaticCategories{get{ return false; }}
	}
}

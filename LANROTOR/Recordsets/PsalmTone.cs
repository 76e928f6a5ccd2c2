/*
 * Holds one psalm tone record with an id, audit fields, an order, a name and an image, described
 * by a fixed field schema. The image field is converted between its stored form and a Bitmap in
 * PreLoadField and PreSaveField. ToHtml writes the image and a resized preview to the temp folder
 * once per id and returns HTML that shows the preview. The shared Empty record, set up by
 * PsalmTones, yields no package.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets {
	public sealed class PsalmTone : ModuleRecord<PsalmTone, PsalmTones, Hymnal> {
		#region Fields (2) 

        /// <summary>
        /// Shared by all instances through the schema property; the third argument gives a size,
        /// and image is the only byte field without one.
        /// </summary>
        private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
            new Record2FieldSchema("id", typeof(Guid)),

            new Record2FieldSchema("created2", typeof(byte[]), 8),
            new Record2FieldSchema("createdBy", typeof(string), 50),

            new Record2FieldSchema("modified2", typeof(byte[]), 8),
            new Record2FieldSchema("modifiedBy", typeof(string), 50),

            new Record2FieldSchema("order", typeof(int)),

            new Record2FieldSchema("name", typeof(string), 150),
            new Record2FieldSchema("image", typeof(byte[]))
        };
		
        /// <summary>
        /// Assigned by PsalmTones.CreateDefaults and null until that runs.
        /// </summary>
        public static PsalmTone Empty;

		#endregion Fields 

		#region Properties (2) 

		protected override Record2FieldSchema[] schema {
			get { return PsalmTone._schema; }
		}

		public System.Drawing.Bitmap image {
			// Null when the stored value is not a Bitmap, which ToHtml treats as having no image.
			get { return this["image"] as System.Drawing.Bitmap; }
			set { this["image"] = value; }
		}

		#endregion Properties 

		#region Methods (4) 

		// Public Methods (2) 

		public override string ToString() {
			return this.name;
		}

		public PsalmTonePackage ToPackage() {
            if(this == PsalmTone.Empty) {
                return null;
            }
            return new PsalmTonePackage(this);
		}

		public string ToHtml() {
			if( this.image == null ) {
				return string.Empty;
			}

			// Files are named from the id in "N" form, so an existing file is reused on later
			// calls instead of being written again.
			string path = Globals.TempPath + this.id.ToString("N") + ".png";
			if( !System.IO.File.Exists(path) ){
				image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			// For example, a path ending in the id plus ".png" becomes the id plus "_preview.png".
			path = path.Replace(".png", "_preview.png");

			// Computed on every call because the IMG tag needs the width and height even when the
			// preview file already exists.
			Size size = Globals.GetSizeOfBitmapForScreen(this.image);
			if( !System.IO.File.Exists(path) ) {
                using(Bitmap bitmap = Globals.Resize(this.image, size)) {
                    bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                }
			}

			return string.Format(
				"" +
				"<P><IMG SRC=\"{0}\" WIDTH={1} HEIGHT={2}></P>\r\n" +
				"<P>&nbsp;</P>\r\n" +
				"{3}" +
				"",
				path,
				size.Width,
				size.Height,
				"<P><SPAN CONTENTEDITABLE=FALSE DISABLED HIDEFOCUS=true UNSELECTABLE=On>[Dynamic Content]</SPAN></P>"
			);
		}

		// Protected Methods (2) 

		protected internal override object PreLoadField(string field, object value) {
			value = base.PreLoadField(field, value);
			switch(field) {
				case "image":
					return PreLoadImage(value);
			}
            return value;
		}

        protected internal override object PreSaveField(string field, object value) {
			value = base.PreSaveField(field, value);
			switch(field) {
				case "image":
					// The "as" cast hands PreSaveImage null for any value that is not a Bitmap.
					return PreSaveImage(value as System.Drawing.Bitmap);
			}
            return value;
		}

		#endregion Methods 

        #region Constructor

        public PsalmTone() {
        }
        #endregion Constructor
    }
}

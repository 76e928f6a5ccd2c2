namespace LANROTOR.UpdateServices
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lanrotor.example/services")]
	public class TableChanges {
		
		private int insertsField;
		
		private int updatesField;
		
		private int deletesField;
		
		private int sizeOfUpdateField;
		
		private string errorField;
		
		public int inserts {
			get {
				return this.insertsField;
			}
			set {
				this.insertsField = value;
			}
		}
		
		public int updates {
			get {
				return this.updatesField;
			}
			set {
				this.updatesField = value;
			}
		}
		
		public int deletes {
			get {
				return this.deletesField;
			}
			set {
				this.deletesField = value;
			}
		}
		
		public int sizeOfUpdate {
			get {
				return this.sizeOfUpdateField;
			}
			set {
				this.sizeOfUpdateField = value;
			}
		}
		
		public string error {
			get {
				return this.errorField;
			}
			set {
				this.errorField = value;
			}
		}
	}
}

using System.Xml.Serialization;

namespace LANROTOR.UpdateServices {
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://lanrotor.renvatra.org/services")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UpdateChanges {
        
        private int countNewField;

        private int countChangedField;

        private int countDeletedField;

        private string errorField;

        public UpdateChanges() {
            this.countChangedField = 0;
            this.countDeletedField = 0;
            this.countNewField = 0;
        }

        public int CountAll {
            get {
                return this.countNew + this.countChanged + this.countDeleted;
            }
        }
        
        public int countNew {
            get {
                return this.countNewField;
            }
            set {
                this.countNewField = value;
            }
        }
        
        public int countChanged {
            get {
                return this.countChangedField;
            }
            set {
                this.countChangedField = value;
            }
        }
        
        public int countDeleted {
            get {
                return this.countDeletedField;
            }
            set {
                this.countDeletedField = value;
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

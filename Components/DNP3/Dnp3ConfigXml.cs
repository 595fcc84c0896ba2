    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DNP3Config", Namespace = "", IsNullable = false)]
    public partial class Dnp3ConfigType {
        
        private MapType mapField;
        
        private UnsolicitedType unsolicitedMsgField;
        
        private int applConfirmTimeoutField;
        
        private bool linkStatusField;
        
        private int linkStatusPeriodField;
        
        private int outstationAddrField;
        
        private int outstationPortField;
        
        private string masterIpAddressField;
        
        private int selectTimeoutField;
        
        private bool enabledField;
        
        private bool commEthernetField;
        
        private bool commSerial0Field;
        
        private bool commSerial1Field;
        
        private string hashField;
        
        public Dnp3ConfigType() {
            this.applConfirmTimeoutField = 10000;
            this.linkStatusField = false;
            this.linkStatusPeriodField = 10000;
            this.outstationAddrField = 4;
            this.outstationPortField = 20000;
            this.masterIpAddressField = "*.*.*.*";
            this.selectTimeoutField = 5000;
            this.enabledField = false;
            this.commEthernetField = true;
            this.commSerial0Field = false;
            this.commSerial1Field = false;
        }
        
        public MapType Map {
            get {
                return this.mapField;
            }
            set {
                this.mapField = value;
            }
        }
        
        public UnsolicitedType UnsolicitedMsg {
            get {
                return this.unsolicitedMsgField;
            }
            set {
                this.unsolicitedMsgField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int applConfirmTimeout {
            get {
                return this.applConfirmTimeoutField;
            }
            set {
                this.applConfirmTimeoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool linkStatus {
            get {
                return this.linkStatusField;
            }
            set {
                this.linkStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int linkStatusPeriod {
            get {
                return this.linkStatusPeriodField;
            }
            set {
                this.linkStatusPeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int outstationAddr {
            get {
                return this.outstationAddrField;
            }
            set {
                this.outstationAddrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int outstationPort {
            get {
                return this.outstationPortField;
            }
            set {
                this.outstationPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string masterIpAddress {
            get {
                return this.masterIpAddressField;
            }
            set {
                this.masterIpAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int selectTimeout {
            get {
                return this.selectTimeoutField;
            }
            set {
                this.selectTimeoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool commEthernet {
            get {
                return this.commEthernetField;
            }
            set {
                this.commEthernetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool commSerial0 {
            get {
                return this.commSerial0Field;
            }
            set {
                this.commSerial0Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool commSerial1 {
            get {
                return this.commSerial1Field;
            }
            set {
                this.commSerial1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class MapType {
        
        private ObjectsVariationType objectsVariationField;
        
        private AnalogInputPointListType analogInputField;
        
        private DataPointListType binaryInputField;
        
        public ObjectsVariationType ObjectsVariation {
            get {
                return this.objectsVariationField;
            }
            set {
                this.objectsVariationField = value;
            }
        }
        
        public AnalogInputPointListType AnalogInput {
            get {
                return this.analogInputField;
            }
            set {
                this.analogInputField = value;
            }
        }
        
        public DataPointListType BinaryInput {
            get {
                return this.binaryInputField;
            }
            set {
                this.binaryInputField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ObjectsVariationType {
        
        private ObjectType[] objectField;
        
        [System.Xml.Serialization.XmlElementAttribute("Object")]
        public ObjectType[] Object {
            get {
                return this.objectField;
            }
            set {
                this.objectField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ObjectType {
        
        private int idField;
        
        private int variationField;
        
        public ObjectType() {
            this.idField = 0;
            this.variationField = 2;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int variation {
            get {
                return this.variationField;
            }
            set {
                this.variationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ClassType {
        
        private int maxDelayField;
        
        private int maxEventsField;
        
        public ClassType() {
            this.maxDelayField = 10;
            this.maxEventsField = 10;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int maxDelay {
            get {
                return this.maxDelayField;
            }
            set {
                this.maxDelayField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int maxEvents {
            get {
                return this.maxEventsField;
            }
            set {
                this.maxEventsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UnsolicitedType {
        
        private ClassType class1Field;
        
        private ClassType class2Field;
        
        private ClassType class3Field;
        
        private bool enableAtPowerUpField;
        
        private int eventClassMaskField;
        
        private int serverAddrField;
        
        public UnsolicitedType() {
            this.enableAtPowerUpField = true;
            this.eventClassMaskField = 7;
            this.serverAddrField = 3;
        }
        
        public ClassType Class1 {
            get {
                return this.class1Field;
            }
            set {
                this.class1Field = value;
            }
        }
        
        public ClassType Class2 {
            get {
                return this.class2Field;
            }
            set {
                this.class2Field = value;
            }
        }
        
        public ClassType Class3 {
            get {
                return this.class3Field;
            }
            set {
                this.class3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enableAtPowerUp {
            get {
                return this.enableAtPowerUpField;
            }
            set {
                this.enableAtPowerUpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int eventClassMask {
            get {
                return this.eventClassMaskField;
            }
            set {
                this.eventClassMaskField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int serverAddr {
            get {
                return this.serverAddrField;
            }
            set {
                this.serverAddrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DataPointListType {
        
        private DataPointType[] dataPointField;
        
        [System.Xml.Serialization.XmlElementAttribute("DataPoint")]
        public DataPointType[] DataPoint {
            get {
                return this.dataPointField;
            }
            set {
                this.dataPointField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AnalogInputPointType))]
    public partial class DataPointType {
        
        private string daField;
        
        private int eventClassMaskField;
        
        public DataPointType() {
            this.eventClassMaskField = 0;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DA {
            get {
                return this.daField;
            }
            set {
                this.daField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int eventClassMask {
            get {
                return this.eventClassMaskField;
            }
            set {
                this.eventClassMaskField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AnalogInputPointType : DataPointType {
        
        private int deadbandField;
        
        private double scaleField;
        
        public AnalogInputPointType() {
            this.deadbandField = 0;
            this.scaleField = 1D;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int deadband {
            get {
                return this.deadbandField;
            }
            set {
                this.deadbandField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double scale {
            get {
                return this.scaleField;
            }
            set {
                this.scaleField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AnalogInputPointListType {
        
        private AnalogInputPointType[] dataPointField;
        
        [System.Xml.Serialization.XmlElementAttribute("DataPoint")]
        public AnalogInputPointType[] DataPoint {
            get {
                return this.dataPointField;
            }
            set {
                this.dataPointField = value;
            }
        }
    }

namespace Components.Log.Properties
{
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Components.Log.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Error_receiving_log {
            get {
                return ResourceManager.GetString("Error_receiving_log", resourceCulture);
            }
        }
        
        public static string Error_saving_log_file {
            get {
                return ResourceManager.GetString("Error_saving_log_file", resourceCulture);
            }
        }
        
        public static string Invalid_log_record_format {
            get {
                return ResourceManager.GetString("Invalid_log_record_format", resourceCulture);
            }
        }
        
        public static string LA01 {
            get {
                return ResourceManager.GetString("LA01", resourceCulture);
            }
        }
        
        public static string LA02 {
            get {
                return ResourceManager.GetString("LA02", resourceCulture);
            }
        }
        
        public static string LA03 {
            get {
                return ResourceManager.GetString("LA03", resourceCulture);
            }
        }
        
        public static string LB01 {
            get {
                return ResourceManager.GetString("LB01", resourceCulture);
            }
        }
        
        public static string LC01 {
            get {
                return ResourceManager.GetString("LC01", resourceCulture);
            }
        }
        
        public static string LC02 {
            get {
                return ResourceManager.GetString("LC02", resourceCulture);
            }
        }
        
        public static string LC03 {
            get {
                return ResourceManager.GetString("LC03", resourceCulture);
            }
        }
        
        public static string LC04 {
            get {
                return ResourceManager.GetString("LC04", resourceCulture);
            }
        }
        
        public static string LC05 {
            get {
                return ResourceManager.GetString("LC05", resourceCulture);
            }
        }
        
        public static string LL01 {
            get {
                return ResourceManager.GetString("LL01", resourceCulture);
            }
        }
        
        public static string LL02 {
            get {
                return ResourceManager.GetString("LL02", resourceCulture);
            }
        }
        
        public static string LR01 {
            get {
                return ResourceManager.GetString("LR01", resourceCulture);
            }
        }
        
        public static string LR02 {
            get {
                return ResourceManager.GetString("LR02", resourceCulture);
            }
        }
        
        public static string LR03 {
            get {
                return ResourceManager.GetString("LR03", resourceCulture);
            }
        }
        
        public static string LR04 {
            get {
                return ResourceManager.GetString("LR04", resourceCulture);
            }
        }
        
        public static string LR05 {
            get {
                return ResourceManager.GetString("LR05", resourceCulture);
            }
        }
        
        public static string LS01 {
            get {
                return ResourceManager.GetString("LS01", resourceCulture);
            }
        }
        
        public static string LS02 {
            get {
                return ResourceManager.GetString("LS02", resourceCulture);
            }
        }
        
        public static string LS03 {
            get {
                return ResourceManager.GetString("LS03", resourceCulture);
            }
        }
        
        public static string LS04 {
            get {
                return ResourceManager.GetString("LS04", resourceCulture);
            }
        }
        
        public static string LS05 {
            get {
                return ResourceManager.GetString("LS05", resourceCulture);
            }
        }
        
        public static string LS06 {
            get {
                return ResourceManager.GetString("LS06", resourceCulture);
            }
        }
        
        public static string LX01 {
            get {
                return ResourceManager.GetString("LX01", resourceCulture);
            }
        }
        
        public static string LX02 {
            get {
                return ResourceManager.GetString("LX02", resourceCulture);
            }
        }
        
        public static string LX03 {
            get {
                return ResourceManager.GetString("LX03", resourceCulture);
            }
        }
        
        public static string LX04 {
            get {
                return ResourceManager.GetString("LX04", resourceCulture);
            }
        }
        
        public static string LX05 {
            get {
                return ResourceManager.GetString("LX05", resourceCulture);
            }
        }
        
        public static string LX06 {
            get {
                return ResourceManager.GetString("LX06", resourceCulture);
            }
        }
        
        public static string LX07 {
            get {
                return ResourceManager.GetString("LX07", resourceCulture);
            }
        }
        
        public static string LX08 {
            get {
                return ResourceManager.GetString("LX08", resourceCulture);
            }
        }
        
        public static string LX09 {
            get {
                return ResourceManager.GetString("LX09", resourceCulture);
            }
        }
        
        public static string LX10 {
            get {
                return ResourceManager.GetString("LX10", resourceCulture);
            }
        }
        
        public static string LX11 {
            get {
                return ResourceManager.GetString("LX11", resourceCulture);
            }
        }
        
        public static string LX12 {
            get {
                return ResourceManager.GetString("LX12", resourceCulture);
            }
        }
        
        public static string LX13 {
            get {
                return ResourceManager.GetString("LX13", resourceCulture);
            }
        }
        
        public static string LX14 {
            get {
                return ResourceManager.GetString("LX14", resourceCulture);
            }
        }
        
        public static string P001 {
            get {
                return ResourceManager.GetString("P001", resourceCulture);
            }
        }
        
        public static string P002 {
            get {
                return ResourceManager.GetString("P002", resourceCulture);
            }
        }
        
        public static string P003 {
            get {
                return ResourceManager.GetString("P003", resourceCulture);
            }
        }
        
        public static string P004 {
            get {
                return ResourceManager.GetString("P004", resourceCulture);
            }
        }
        
        public static string P005 {
            get {
                return ResourceManager.GetString("P005", resourceCulture);
            }
        }
        
        public static string P006 {
            get {
                return ResourceManager.GetString("P006", resourceCulture);
            }
        }
        
        public static string P007 {
            get {
                return ResourceManager.GetString("P007", resourceCulture);
            }
        }
        
        public static string P008 {
            get {
                return ResourceManager.GetString("P008", resourceCulture);
            }
        }
        
        public static string P009 {
            get {
                return ResourceManager.GetString("P009", resourceCulture);
            }
        }
        
        public static string P010 {
            get {
                return ResourceManager.GetString("P010", resourceCulture);
            }
        }
        
        public static string P011 {
            get {
                return ResourceManager.GetString("P011", resourceCulture);
            }
        }
        
        public static string P012 {
            get {
                return ResourceManager.GetString("P012", resourceCulture);
            }
        }
        
        public static string P013 {
            get {
                return ResourceManager.GetString("P013", resourceCulture);
            }
        }
        
        public static string P014 {
            get {
                return ResourceManager.GetString("P014", resourceCulture);
            }
        }
        
        public static string P015 {
            get {
                return ResourceManager.GetString("P015", resourceCulture);
            }
        }
        
        public static string P016 {
            get {
                return ResourceManager.GetString("P016", resourceCulture);
            }
        }
        
        public static string P017 {
            get {
                return ResourceManager.GetString("P017", resourceCulture);
            }
        }
        
        public static string P018 {
            get {
                return ResourceManager.GetString("P018", resourceCulture);
            }
        }
        
        public static string P019 {
            get {
                return ResourceManager.GetString("P019", resourceCulture);
            }
        }
        
        public static string P020 {
            get {
                return ResourceManager.GetString("P020", resourceCulture);
            }
        }
        
        public static string P021 {
            get {
                return ResourceManager.GetString("P021", resourceCulture);
            }
        }
        
        public static string P022 {
            get {
                return ResourceManager.GetString("P022", resourceCulture);
            }
        }
        
        public static string P023 {
            get {
                return ResourceManager.GetString("P023", resourceCulture);
            }
        }
        
        public static string P024 {
            get {
                return ResourceManager.GetString("P024", resourceCulture);
            }
        }
        
        public static string P025 {
            get {
                return ResourceManager.GetString("P025", resourceCulture);
            }
        }
        
        public static string P026 {
            get {
                return ResourceManager.GetString("P026", resourceCulture);
            }
        }
        
        public static string P027 {
            get {
                return ResourceManager.GetString("P027", resourceCulture);
            }
        }
        
        public static string P028 {
            get {
                return ResourceManager.GetString("P028", resourceCulture);
            }
        }
        
        public static string P029 {
            get {
                return ResourceManager.GetString("P029", resourceCulture);
            }
        }
        
        public static string P030 {
            get {
                return ResourceManager.GetString("P030", resourceCulture);
            }
        }
        
        public static string P031 {
            get {
                return ResourceManager.GetString("P031", resourceCulture);
            }
        }
        
        public static string ST01 {
            get {
                return ResourceManager.GetString("ST01", resourceCulture);
            }
        }
        
        public static string ST02 {
            get {
                return ResourceManager.GetString("ST02", resourceCulture);
            }
        }
        
        public static string ST03 {
            get {
                return ResourceManager.GetString("ST03", resourceCulture);
            }
        }
        
        public static string ST04 {
            get {
                return ResourceManager.GetString("ST04", resourceCulture);
            }
        }
        
        public static string ST05 {
            get {
                return ResourceManager.GetString("ST05", resourceCulture);
            }
        }
        
        public static string ST06 {
            get {
                return ResourceManager.GetString("ST06", resourceCulture);
            }
        }
        
        public static string ST07 {
            get {
                return ResourceManager.GetString("ST07", resourceCulture);
            }
        }
        
        public static string ST08 {
            get {
                return ResourceManager.GetString("ST08", resourceCulture);
            }
        }
        
        public static string ST09 {
            get {
                return ResourceManager.GetString("ST09", resourceCulture);
            }
        }
    }
}

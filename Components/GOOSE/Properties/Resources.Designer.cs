namespace Components.GOOSE.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Esta clase fue generada automáticamente por la clase StronglyTypedResourceBuilder
    // a través de una herramienta como ResGen o Visual Studio.
    // Para agregar o quitar un miembro, edite el archivo .ResX y, a continuación, vuelva a ejecutar ResGen
    // con la opción /str o recompile su proyecto de VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Components.GOOSE.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add SCL File.
        /// </summary>
        internal static string Add_SCL_File {
            get {
                return ResourceManager.GetString("Add_SCL_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All subscribed GOOSE inputs to the selected IED will be removed..
        /// </summary>
        internal static string All_subscribed_GOOSE_inputs_to_the_selected_IED_will_be_removed {
            get {
                return ResourceManager.GetString("All_subscribed_GOOSE_inputs_to_the_selected_IED_will_be_removed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default State.
        /// </summary>
        internal static string Default_State {
            get {
                return ResourceManager.GetString("Default_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you really want to delete the selected IED?.
        /// </summary>
        internal static string Do_you_really_want_to_delete_the_selected_IED {
            get {
                return ResourceManager.GetString("Do_you_really_want_to_delete_the_selected_IED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to update it?.
        /// </summary>
        internal static string Do_you_want_to_update_it {
            get {
                return ResourceManager.GetString("Do_you_want_to_update_it", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GOOSE Input.
        /// </summary>
        internal static string GOOSE_Input {
            get {
                return ResourceManager.GetString("GOOSE_Input", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IED GOOSE publishing information has been changed..
        /// </summary>
        internal static string IED_GOOSE_publishing_information_has_been_changed {
            get {
                return ResourceManager.GetString("IED_GOOSE_publishing_information_has_been_changed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you overwrite the data all subscribed GOOSE inputs to this IED will be removed..
        /// </summary>
        internal static string If_you_overwrite_the_data_all_subscribed_GOOSE_inputs_to_this_IED_will_be_removed {
            get {
                return ResourceManager.GetString("If_you_overwrite_the_data_all_subscribed_GOOSE_inputs_to_this_IED_will_be_removed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Latest.
        /// </summary>
        internal static string Latest {
            get {
                return ResourceManager.GetString("Latest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove SCL Reference.
        /// </summary>
        internal static string Remove_SCL_Reference {
            get {
                return ResourceManager.GetString("Remove_SCL_Reference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SubNetworks.
        /// </summary>
        internal static string SubNetworks {
            get {
                return ResourceManager.GetString("SubNetworks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The IED Name is already in use..
        /// </summary>
        internal static string The_IED_Name_is_already_in_use {
            get {
                return ResourceManager.GetString("The_IED_Name_is_already_in_use", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The SCL file will not be added..
        /// </summary>
        internal static string The_SCL_file_will_not_be_added {
            get {
                return ResourceManager.GetString("The_SCL_file_will_not_be_added", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are GOOSE Inputs subscribed to the selected IED.
        /// </summary>
        internal static string There_are_GOOSE_Inputs_subscribed_to_the_selected_IED {
            get {
                return ResourceManager.GetString("There_are_GOOSE_Inputs_subscribed_to_the_selected_IED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are not enough goose inputs to subscribe all data.
        /// </summary>
        internal static string There_are_not_enough_goose_inputs_to_subscribe_all_data {
            get {
                return ResourceManager.GetString("There_are_not_enough_goose_inputs_to_subscribe_all_data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are some Datasets undefined.
        /// </summary>
        internal static string There_are_some_Datasets_undefined {
            get {
                return ResourceManager.GetString("There_are_some_Datasets_undefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no GSE Control in this configuration, imposible find datasets.
        /// </summary>
        internal static string There_is_no_GSE_Control_in_this_configuration {
            get {
                return ResourceManager.GetString("There_is_no_GSE_Control_in_this_configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This data has already been subscribed.
        /// </summary>
        internal static string This_data_has_already_been_subscribed {
            get {
                return ResourceManager.GetString("This_data_has_already_been_subscribed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load the SCL file..
        /// </summary>
        internal static string Unable_to_load_the_SCL_file {
            get {
                return ResourceManager.GetString("Unable_to_load_the_SCL_file", resourceCulture);
            }
        }
    }
}

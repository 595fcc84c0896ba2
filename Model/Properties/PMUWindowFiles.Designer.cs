namespace DR60Configurator.Model.Properties {
    /// <summary>
    ///   Classe de recurso fortemente tipado para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PMUWindowFiles {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PMUWindowFiles() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DR60Configurator.Model.Properties.PMUWindowFiles", typeof(PMUWindowFiles).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso fortemente tipado.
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
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_M
        ///
        ///&lt;channel_name2&gt; IB_1_M
        ///
        ///&lt;channel_name3&gt; IC_1_M
        ///
        ///&lt;channel_name4&gt; IN_1_M
        ///
        ///&lt;channel_name5&gt; VA_1_M
        ///
        ///&lt;channel_name6&gt; VB_1_M
        ///
        ///&lt;channel_name7&gt; VC_1_M
        ///
        ///&lt;channel_name8&gt; VN_1_M
        ///
        ///&lt;channel_name9&gt; VS_1_M
        ///
        ///&lt;channel_name10&gt; F_1_M
        ///
        ///&lt;channel_name11&gt; IA_2_M
        ///
        ///&lt;channel_name12&gt; IB_2_M
        ///
        ///&lt;channel_name13&gt; IC_2_M
        ///
        ///&lt;channel_name14&gt; IN_2_M
        ///
        ///&lt;channel_name15&gt; VA_2_M
        ///
        ///&lt;channel_name16&gt; VB_2_M
        ///
        ///&lt;channel_name17&gt; VC_2_M
        ///
        //&lt;channel_name18&gt; VN_2_M
        ///
        //&lt;channel_name19&gt; VS_2_M
        //... Nome localizado &apos;M_50hz_50fps_256ppc&apos;.
        /// </summary>
        internal static string M_50hz_50fps_256ppc {
            get {
                return ResourceManager.GetString("M_50hz_50fps_256ppc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_M
        ///
        ///&lt;channel_name2&gt; IB_1_M
        ///
        ///&lt;channel_name3&gt; IC_1_M
        ///
        ///&lt;channel_name4&gt; IN_1_M
        ///
        ///&lt;channel_name5&gt; VA_1_M
        ///
        ///&lt;channel_name6&gt; VB_1_M
        ///
        ///&lt;channel_name7&gt; VC_1_M
        ///
        ///&lt;channel_name8&gt; VN_1_M
        ///
        ///&lt;channel_name9&gt; VS_1_M
        ///
        ///&lt;channel_name10&gt; F_1_M
        ///
        ///&lt;channel_name11&gt; IA_2_M
        ///
        ///&lt;channel_name12&gt; IB_2_M
        ///
        ///&lt;channel_name13&gt; IC_2_M
        ///
        ///&lt;channel_name14&gt; IN_2_M
        ///
        ///&lt;channel_name15&gt; VA_2_M
        ///
        ///&lt;channel_name16&gt; VB_2_M
        ///
        ///&lt;channel_name17&gt; VC_2_M
        ///
        //&lt;channel_name18&gt; VN_2_M
        ///
        //&lt;channel_name19&gt; VS_2_M
        //... Nome localizado &apos;M_50hz_50fps_512ppc&apos;.
        /// </summary>
        internal static string M_50hz_50fps_512ppc {
            get {
                return ResourceManager.GetString("M_50hz_50fps_512ppc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_M
        ///
        ///&lt;channel_name2&gt; IB_1_M
        ///
        ///&lt;channel_name3&gt; IC_1_M
        ///
        ///&lt;channel_name4&gt; IN_1_M
        ///
        ///&lt;channel_name5&gt; VA_1_M
        ///
        ///&lt;channel_name6&gt; VB_1_M
        ///
        ///&lt;channel_name7&gt; VC_1_M
        ///
        ///&lt;channel_name8&gt; VN_1_M
        ///
        ///&lt;channel_name9&gt; VS_1_M
        ///
        ///&lt;channel_name10&gt; F_1_M
        ///
        ///&lt;channel_name11&gt; IA_2_M
        ///
        ///&lt;channel_name12&gt; IB_2_M
        ///
        ///&lt;channel_name13&gt; IC_2_M
        ///
        ///&lt;channel_name14&gt; IN_2_M
        ///
        ///&lt;channel_name15&gt; VA_2_M
        ///
        ///&lt;channel_name16&gt; VB_2_M
        ///
        ///&lt;channel_name17&gt; VC_2_M
        ///
        //&lt;channel_name18&gt; VN_2_M
        ///
        //&lt;channel_name19&gt; VS_2_M
        //... Nome localizado &apos;M_60hz_60fps_256ppc&apos;.
        /// </summary>
        internal static string M_60hz_60fps_256ppc {
            get {
                return ResourceManager.GetString("M_60hz_60fps_256ppc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_M
        ///
        ///&lt;channel_name2&gt; IB_1_M
        ///
        ///&lt;channel_name3&gt; IC_1_M
        ///
        ///&lt;channel_name4&gt; IN_1_M
        ///
        ///&lt;channel_name5&gt; VA_1_M
        ///
        ///&lt;channel_name6&gt; VB_1_M
        ///
        ///&lt;channel_name7&gt; VC_1_M
        ///
        ///&lt;channel_name8&gt; VN_1_M
        ///
        ///&lt;channel_name9&gt; VS_1_M
        ///
        ///&lt;channel_name10&gt; F_1_M
        ///
        ///&lt;channel_name11&gt; IA_2_M
        ///
        ///&lt;channel_name12&gt; IB_2_M
        ///
        ///&lt;channel_name13&gt; IC_2_M
        ///
        ///&lt;channel_name14&gt; IN_2_M
        ///
        ///&lt;channel_name15&gt; VA_2_M
        ///
        ///&lt;channel_name16&gt; VB_2_M
        ///
        ///&lt;channel_name17&gt; VC_2_M
        ///
        //&lt;channel_name18&gt; VN_2_M
        ///
        //&lt;channel_name19&gt; VS_2_M
        //... Nome localizado &apos;M_60hz_60fps_512ppc&apos;.
        /// </summary>
        internal static string M_60hz_60fps_512ppc {
            get {
                return ResourceManager.GetString("M_60hz_60fps_512ppc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_P
        ///
        ///&lt;channel_name2&gt; IB_1_P
        ///
        ///&lt;channel_name3&gt; IC_1_P
        ///
        ///&lt;channel_name4&gt; IN_1_P
        ///
        ///&lt;channel_name5&gt; VA_1_P
        ///
        ///&lt;channel_name6&gt; VB_1_P
        ///
        ///&lt;channel_name7&gt; VC_1_P
        ///
        ///&lt;channel_name8&gt; VN_1_P
        ///
        ///&lt;channel_name9&gt; (
        /// </summary>
        internal static string P_50hz_50fps_256ppc {
            get {
                return ResourceManager.GetString("P_50hz_50fps_256ppc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_P
        ///
        ///&lt;channel_name2&gt; IB_1_P
        ///
        ///&lt;channel_name3&gt; IC_1_P
        ///
        ///&lt;channel_name4&gt; IN_1_P
        ///
        ///&lt;channel_name5&gt; VA_1_P
        ///
        ///&lt;channel_name6&gt; VB_1_P
        ///
        ///&lt;channel_name7&gt; VC_1_P
        ///
        ///&lt;channel_name8&gt; VN_1_P
        ///
        ///&lt;channel_name9&gt; (
        /// </summary>
        internal static string P_50hz_50fps_512ppc {
            get {
                return ResourceManager.GetString("P_50hz_50fps_512ppc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_P
        ///
        ///&lt;channel_name2&gt; IB_1_P
        ///
        ///&lt;channel_name3&gt; IC_1_P
        ///
        ///&lt;channel_name4&gt; IN_1_P
        ///
        ///&lt;channel_name5&gt; VA_1_P
        ///
        ///&lt;channel_name6&gt; VB_1_P
        ///
        ///&lt;channel_name7&gt; VC_1_P
        ///
        ///&lt;channel_name8&gt; VN_1_P
        ///
        ///&lt;channel_name9&gt; (
        /// </summary>
        internal static string P_60hz_60fps_256ppc {
            get {
                return ResourceManager.GetString("P_60hz_60fps_256ppc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a &lt;channel_name1&gt; IA_1_P
        ///
        ///&lt;channel_name2&gt; IB_1_P
        ///
        ///&lt;channel_name3&gt; IC_1_P
        ///
        ///&lt;channel_name4&gt; IN_1_P
        ///
        ///&lt;channel_name5&gt; VA_1_P
        ///
        ///&lt;channel_name6&gt; VB_1_P
        ///
        ///&lt;channel_name7&gt; VC_1_P
        ///
        ///&lt;channel_name8&gt; VN_1_P
        ///
        ///&lt;channel_name9&gt; (
        /// </summary>
        internal static string P_60hz_60fps_512ppc {
            get {
                return ResourceManager.GetString("P_60hz_60fps_512ppc", resourceCulture);
            }
        }
    }
}

#pragma warning disable 1591

namespace Trace_Net.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseSplash {
            get {
                return ((bool)(this["UseSplash"]));
            }
            set {
                this["UseSplash"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoSaveChanges {
            get {
                return ((bool)(this["AutoSaveChanges"]));
            }
            set {
                this["AutoSaveChanges"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int DistanceUnit {
            get {
                return ((int)(this["DistanceUnit"]));
            }
            set {
                this["DistanceUnit"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
        <ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
      ")]
        public global::System.Collections.Specialized.StringCollection RecentFiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"]));
            }
            set {
                this["RecentFiles"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeCoverPage {
            get {
                return ((bool)(this["IncludeCoverPage"]));
            }
            set {
                this["IncludeCoverPage"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Drawing.Printing.PageSettings PrinterPage {
            get {
                return ((global::System.Drawing.Printing.PageSettings)(this["PrinterPage"]));
            }
            set {
                this["PrinterPage"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDesktopDirectory {
            get {
                return ((string)(this["LastDesktopDirectory"]));
            }
            set {
                this["LastDesktopDirectory"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string CurrentCulture {
            get {
                return ((string)(this["CurrentCulture"]));
            }
            set {
                this["CurrentCulture"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AdvancedVisuals {
            get {
                return ((bool)(this["AdvancedVisuals"]));
            }
            set {
                this["AdvancedVisuals"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Wavelengths {
            get {
                return ((int)(this["Wavelengths"]));
            }
            set {
                this["Wavelengths"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\File Storage\\Internal\\")]
        public string LastM200Directory {
            get {
                return ((string)(this["LastM200Directory"]));
            }
            set {
                this["LastM200Directory"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Blue")]
        public global::System.Drawing.Color ColorBaseline850 {
            get {
                return ((global::System.Drawing.Color)(this["ColorBaseline850"]));
            }
            set {
                this["ColorBaseline850"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("84, 215, 40")]
        public global::System.Drawing.Color ColorBaseline1300 {
            get {
                return ((global::System.Drawing.Color)(this["ColorBaseline1300"]));
            }
            set {
                this["ColorBaseline1300"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Blue")]
        public global::System.Drawing.Color ColorBaseline1310 {
            get {
                return ((global::System.Drawing.Color)(this["ColorBaseline1310"]));
            }
            set {
                this["ColorBaseline1310"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("84, 215, 40")]
        public global::System.Drawing.Color ColorBaseline1550 {
            get {
                return ((global::System.Drawing.Color)(this["ColorBaseline1550"]));
            }
            set {
                this["ColorBaseline1550"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color Color850 {
            get {
                return ((global::System.Drawing.Color)(this["Color850"]));
            }
            set {
                this["Color850"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Red")]
        public global::System.Drawing.Color Color1300 {
            get {
                return ((global::System.Drawing.Color)(this["Color1300"]));
            }
            set {
                this["Color1300"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Red")]
        public global::System.Drawing.Color Color1550 {
            get {
                return ((global::System.Drawing.Color)(this["Color1550"]));
            }
            set {
                this["Color1550"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color Color1310 {
            get {
                return ((global::System.Drawing.Color)(this["Color1310"]));
            }
            set {
                this["Color1310"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint LastLSAMode {
            get {
                return ((uint)(this["LastLSAMode"]));
            }
            set {
                this["LastLSAMode"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Trace_ExceptionLog.xml")]
        public string ExceptionLoggerFile {
            get {
                return ((string)(this["ExceptionLoggerFile"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepName {
            get {
                return ((string)(this["PrepName"]));
            }
            set {
                this["PrepName"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepAddress {
            get {
                return ((string)(this["PrepAddress"]));
            }
            set {
                this["PrepAddress"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepCity {
            get {
                return ((string)(this["PrepCity"]));
            }
            set {
                this["PrepCity"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepState {
            get {
                return ((string)(this["PrepState"]));
            }
            set {
                this["PrepState"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepPostal {
            get {
                return ((string)(this["PrepPostal"]));
            }
            set {
                this["PrepPostal"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepContact {
            get {
                return ((string)(this["PrepContact"]));
            }
            set {
                this["PrepContact"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepPhone {
            get {
                return ((string)(this["PrepPhone"]));
            }
            set {
                this["PrepPhone"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepEmail {
            get {
                return ((string)(this["PrepEmail"]));
            }
            set {
                this["PrepEmail"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludePrepInfo {
            get {
                return ((bool)(this["IncludePrepInfo"]));
            }
            set {
                this["IncludePrepInfo"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeCustInfo {
            get {
                return ((bool)(this["IncludeCustInfo"]));
            }
            set {
                this["IncludeCustInfo"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustName {
            get {
                return ((string)(this["CustName"]));
            }
            set {
                this["CustName"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustAddress {
            get {
                return ((string)(this["CustAddress"]));
            }
            set {
                this["CustAddress"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustCity {
            get {
                return ((string)(this["CustCity"]));
            }
            set {
                this["CustCity"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustState {
            get {
                return ((string)(this["CustState"]));
            }
            set {
                this["CustState"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustPostal {
            get {
                return ((string)(this["CustPostal"]));
            }
            set {
                this["CustPostal"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustCountry {
            get {
                return ((string)(this["CustCountry"]));
            }
            set {
                this["CustCountry"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustContact {
            get {
                return ((string)(this["CustContact"]));
            }
            set {
                this["CustContact"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustPhone {
            get {
                return ((string)(this["CustPhone"]));
            }
            set {
                this["CustPhone"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustEmail {
            get {
                return ((string)(this["CustEmail"]));
            }
            set {
                this["CustEmail"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeCustLogo {
            get {
                return ((bool)(this["IncludeCustLogo"]));
            }
            set {
                this["IncludeCustLogo"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeContractNum {
            get {
                return ((bool)(this["IncludeContractNum"]));
            }
            set {
                this["IncludeContractNum"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeAwardDate {
            get {
                return ((bool)(this["IncludeAwardDate"]));
            }
            set {
                this["IncludeAwardDate"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeTestPhase {
            get {
                return ((bool)(this["IncludeTestPhase"]));
            }
            set {
                this["IncludeTestPhase"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeProjectManager {
            get {
                return ((bool)(this["IncludeProjectManager"]));
            }
            set {
                this["IncludeProjectManager"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeSignature {
            get {
                return ((bool)(this["IncludeSignature"]));
            }
            set {
                this["IncludeSignature"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeTestSite {
            get {
                return ((bool)(this["IncludeTestSite"]));
            }
            set {
                this["IncludeTestSite"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeFarSite {
            get {
                return ((bool)(this["IncludeFarSite"]));
            }
            set {
                this["IncludeFarSite"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeCableID {
            get {
                return ((bool)(this["IncludeCableID"]));
            }
            set {
                this["IncludeCableID"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeCableType {
            get {
                return ((bool)(this["IncludeCableType"]));
            }
            set {
                this["IncludeCableType"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeTestedBy {
            get {
                return ((bool)(this["IncludeTestedBy"]));
            }
            set {
                this["IncludeTestedBy"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Prepared For:")]
        public string CoverCustomerTitle {
            get {
                return ((string)(this["CoverCustomerTitle"]));
            }
            set {
                this["CoverCustomerTitle"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverContractNum {
            get {
                return ((string)(this["CoverContractNum"]));
            }
            set {
                this["CoverContractNum"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverAwardDate {
            get {
                return ((string)(this["CoverAwardDate"]));
            }
            set {
                this["CoverAwardDate"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverTestPhase {
            get {
                return ((string)(this["CoverTestPhase"]));
            }
            set {
                this["CoverTestPhase"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverProjectManager {
            get {
                return ((string)(this["CoverProjectManager"]));
            }
            set {
                this["CoverProjectManager"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverJobDescription {
            get {
                return ((string)(this["CoverJobDescription"]));
            }
            set {
                this["CoverJobDescription"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverPreparedBy {
            get {
                return ((string)(this["CoverPreparedBy"]));
            }
            set {
                this["CoverPreparedBy"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverTestSite {
            get {
                return ((string)(this["CoverTestSite"]));
            }
            set {
                this["CoverTestSite"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverFarSite {
            get {
                return ((string)(this["CoverFarSite"]));
            }
            set {
                this["CoverFarSite"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverCableID {
            get {
                return ((string)(this["CoverCableID"]));
            }
            set {
                this["CoverCableID"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverCableType {
            get {
                return ((string)(this["CoverCableType"]));
            }
            set {
                this["CoverCableType"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverTestedBy {
            get {
                return ((string)(this["CoverTestedBy"]));
            }
            set {
                this["CoverTestedBy"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludePrepLogo {
            get {
                return ((bool)(this["IncludePrepLogo"]));
            }
            set {
                this["IncludePrepLogo"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverCustLogoPath {
            get {
                return ((string)(this["CoverCustLogoPath"]));
            }
            set {
                this["CoverCustLogoPath"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CoverPrepLogoPath {
            get {
                return ((string)(this["CoverPrepLogoPath"]));
            }
            set {
                this["CoverPrepLogoPath"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TopCenter")]
        public global::System.Drawing.ContentAlignment CoverCustLogoAlign {
            get {
                return ((global::System.Drawing.ContentAlignment)(this["CoverCustLogoAlign"]));
            }
            set {
                this["CoverCustLogoAlign"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TopCenter")]
        public global::System.Drawing.ContentAlignment CoverPrepLogoAlign {
            get {
                return ((global::System.Drawing.ContentAlignment)(this["CoverPrepLogoAlign"]));
            }
            set {
                this["CoverPrepLogoAlign"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Trace_Weblinks.xml")]
        public string Links_Web {
            get {
                return ((string)(this["Links_Web"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Trace_UserGuides.xml")]
        public string Links_Manuals {
            get {
                return ((string)(this["Links_Manuals"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolbarDisplayText {
            get {
                return ((bool)(this["ToolbarDisplayText"]));
            }
            set {
                this["ToolbarDisplayText"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrepCountry {
            get {
                return ((string)(this["PrepCountry"]));
            }
            set {
                this["PrepCountry"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LightGray")]
        public global::System.Drawing.Color ColorGridLines {
            get {
                return ((global::System.Drawing.Color)(this["ColorGridLines"]));
            }
            set {
                this["ColorGridLines"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int StyleGridLines {
            get {
                return ((int)(this["StyleGridLines"]));
            }
            set {
                this["StyleGridLines"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeJobDescription {
            get {
                return ((bool)(this["IncludeJobDescription"]));
            }
            set {
                this["IncludeJobDescription"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludePreparedBy {
            get {
                return ((bool)(this["IncludePreparedBy"]));
            }
            set {
                this["IncludePreparedBy"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OTDR Report Prepared By:")]
        public string CoverPreparerTitle {
            get {
                return ((string)(this["CoverPreparerTitle"]));
            }
            set {
                this["CoverPreparerTitle"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public uint NumRecentFiles {
            get {
                return ((uint)(this["NumRecentFiles"]));
            }
            set {
                this["NumRecentFiles"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int LSAState {
            get {
                return ((int)(this["LSAState"]));
            }
            set {
                this["LSAState"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int Position_SplitTraceInfo {
            get {
                return ((int)(this["Position_SplitTraceInfo"]));
            }
            set {
                this["Position_SplitTraceInfo"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("228")]
        public int Position_SplitEventTable {
            get {
                return ((int)(this["Position_SplitEventTable"]));
            }
            set {
                this["Position_SplitEventTable"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoEvents_UsingDefaults {
            get {
                return ((bool)(this["AutoEvents_UsingDefaults"]));
            }
            set {
                this["AutoEvents_UsingDefaults"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public float AutoEvents_ReceiveCableLength {
            get {
                return ((float)(this["AutoEvents_ReceiveCableLength"]));
            }
            set {
                this["AutoEvents_ReceiveCableLength"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public float AutoEvents_LaunchCableLength {
            get {
                return ((float)(this["AutoEvents_LaunchCableLength"]));
            }
            set {
                this["AutoEvents_LaunchCableLength"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AutoEvents_ReceiveCableState {
            get {
                return ((int)(this["AutoEvents_ReceiveCableState"]));
            }
            set {
                this["AutoEvents_ReceiveCableState"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AutoEvents_LaunchCableState {
            get {
                return ((int)(this["AutoEvents_LaunchCableState"]));
            }
            set {
                this["AutoEvents_LaunchCableState"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        public float AutoEvents_EventEnd {
            get {
                return ((float)(this["AutoEvents_EventEnd"]));
            }
            set {
                this["AutoEvents_EventEnd"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-65")]
        public float AutoEvents_EventRefl {
            get {
                return ((float)(this["AutoEvents_EventRefl"]));
            }
            set {
                this["AutoEvents_EventRefl"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.2")]
        public float AutoEvents_EventThresh {
            get {
                return ((float)(this["AutoEvents_EventThresh"]));
            }
            set {
                this["AutoEvents_EventThresh"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OFL200_LastSerialPort {
            get {
                return ((string)(this["OFL200_LastSerialPort"]));
            }
            set {
                this["OFL200_LastSerialPort"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowDebug {
            get {
                return ((bool)(this["ShowDebug"]));
            }
            set {
                this["ShowDebug"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OpenFilePath {
            get {
                return ((string)(this["OpenFilePath"]));
            }
            set {
                this["OpenFilePath"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Print_UseFiberOpticReport {
            get {
                return ((bool)(this["Print_UseFiberOpticReport"]));
            }
            set {
                this["Print_UseFiberOpticReport"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint BatchPrint_ReportMode {
            get {
                return ((uint)(this["BatchPrint_ReportMode"]));
            }
            set {
                this["BatchPrint_ReportMode"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeSettings {
            get {
                return ((bool)(this["UpgradeSettings"]));
            }
            set {
                this["UpgradeSettings"] = value;
            }
        }
    }
}

#pragma warning restore 1591

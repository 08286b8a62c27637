using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace Common.Library.Webservices {

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.webservices.nl/soap/")]
    public class DutchBusinessUpdateReference {
        
        private string dossier_numberField;
        
        private string establishment_numberField;
        
        private string[] update_typesField;
        
        private System.DateTime date_last_updateField;
        
        /// <remarks/>
        public string dossier_number {
            get {
                return this.dossier_numberField;
            }
            set {
                this.dossier_numberField = value;
            }
        }
        
        /// <remarks/>
        public string establishment_number {
            get {
                return this.establishment_numberField;
            }
            set {
                this.establishment_numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("item", IsNullable=false)]
        public string[] update_types {
            get {
                return this.update_typesField;
            }
            set {
                this.update_typesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime date_last_update {
            get {
                return this.date_last_updateField;
            }
            set {
                this.date_last_updateField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.webservices.nl/soap/")]
    public class DutchBusinessDateV3 {
        
        private int yearField;
        
        private bool yearFieldSpecified;
        
        private int monthField;
        
        private bool monthFieldSpecified;
        
        private int dayField;
        
        private bool dayFieldSpecified;
        
        /// <remarks/>
        public int year {
            get {
                return this.yearField;
            }
            set {
                this.yearField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool yearSpecified {
            get {
                return this.yearFieldSpecified;
            }
            set {
                this.yearFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int month {
            get {
                return this.monthField;
            }
            set {
                this.monthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool monthSpecified {
            get {
                return this.monthFieldSpecified;
            }
            set {
                this.monthFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int day {
            get {
                return this.dayField;
            }
            set {
                this.dayField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool daySpecified {
            get {
                return this.dayFieldSpecified;
            }
            set {
                this.dayFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.webservices.nl/soap/")]
    public class DutchBusinessVatNumber {
        
        private string dossier_numberField;
        
        private string vat_numberField;
        
        private System.DateTime date_last_updateField;
        
        /// <remarks/>
        public string dossier_number {
            get {
                return this.dossier_numberField;
            }
            set {
                this.dossier_numberField = value;
            }
        }
        
        /// <remarks/>
        public string vat_number {
            get {
                return this.vat_numberField;
            }
            set {
                this.vat_numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime date_last_update {
            get {
                return this.date_last_updateField;
            }
            set {
                this.date_last_updateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.webservices.nl/soap/")]
    public class DutchBusinessDossierV3 {
        
        private DutchBusinessUpdateReference update_infoField;
        
        private string dossier_numberField;
        
        private string establishment_numberField;
        
        private string main_establishment_numberField;
        
        private bool indication_main_establishmentField;
        
        private string rsin_numberField;
        
        private string chamber_numberField;
        
        private string legal_form_codeField;
        
        private string legal_form_textField;
        
        private string indication_organisation_codeField;
        
        private string legal_nameField;
        
        private string trade_name_45Field;
        
        private string trade_name_fullField;
        
        private string[] trade_namesField;
        
        private DutchBusinessFormattedAddress establishment_addressField;
        
        private DutchBusinessFormattedAddress correspondence_addressField;
        
        private string telephone_numberField;

        private string mobile_numberField;
        
        private string domain_nameField;
        
        private string contact_title1Field;
        
        private string contact_title2Field;
        
        private string contact_initialsField;
        
        private string contact_prefixField;
        
        private string contact_surnameField;
        
        private string contact_genderField;
        
        private string primary_sbi_codeField;
        
        private string secondary_sbi_code1Field;
        
        private string secondary_sbi_code2Field;
        
        private string primary_sbi_code_textField;
        
        private string secondary_sbi_code1_textField;
        
        private string secondary_sbi_code2_textField;
        
        private int personnelField;
        
        private int class_personnelField;
        
        private int personnel_fulltimeField;
        
        private int class_personnel_fulltimeField;
        
        private DutchBusinessDateV3 personnel_reference_dateField;
        
        private int personnel_ciField;
        
        private int class_personnel_ciField;
        
        private DutchBusinessDateV3 personnel_ci_reference_dateField;
        
        private bool indication_importField;
        
        private bool indication_importFieldSpecified;
        
        private bool indication_exportField;
        
        private bool indication_exportFieldSpecified;
        
        private bool indication_economically_activeField;
        
        private bool indication_non_mailingField;
        
        private bool indication_bankruptcyField;
        
        private bool indication_dipField;
        
        private DutchBusinessInsolvency[] insolvenciesField;
        
        private long authorized_share_capitalField;
        
        private bool authorized_share_capitalFieldSpecified;
        
        private string authorized_share_capital_currencyField;
        
        private long paid_up_share_capitalField;
        
        private bool paid_up_share_capitalFieldSpecified;
        
        private string paid_up_share_capital_currencyField;
        
        private long issued_share_capitalField;
        
        private bool issued_share_capitalFieldSpecified;
        
        private string issued_share_capital_currencyField;
        
        private DutchBusinessDateV3 founding_dateField;
        
        private DutchBusinessDateV3 discontinuation_dateField;
        
        private DutchBusinessDateV3 continuation_dateField;
        
        private DutchBusinessDateV3 establishment_dateField;
        
        private DutchBusinessAnnualFinancialStatementSummary annual_financial_statement_summaryField;
        
        private DutchBusinessStructure structureField;
        
        private DutchBusinessSBICollection sbi_collectionField;
        
        /// <remarks/>
        public DutchBusinessUpdateReference update_info {
            get {
                return this.update_infoField;
            }
            set {
                this.update_infoField = value;
            }
        }
        
        /// <remarks/>
        public string dossier_number {
            get {
                return this.dossier_numberField;
            }
            set {
                this.dossier_numberField = value;
            }
        }
        
        /// <remarks/>
        public string establishment_number {
            get {
                return this.establishment_numberField;
            }
            set {
                this.establishment_numberField = value;
            }
        }
        
        /// <remarks/>
        public string main_establishment_number {
            get {
                return this.main_establishment_numberField;
            }
            set {
                this.main_establishment_numberField = value;
            }
        }
        
        /// <remarks/>
        public bool indication_main_establishment {
            get {
                return this.indication_main_establishmentField;
            }
            set {
                this.indication_main_establishmentField = value;
            }
        }
        
        /// <remarks/>
        public string rsin_number {
            get {
                return this.rsin_numberField;
            }
            set {
                this.rsin_numberField = value;
            }
        }
        
        /// <remarks/>
        public string chamber_number {
            get {
                return this.chamber_numberField;
            }
            set {
                this.chamber_numberField = value;
            }
        }
        
        /// <remarks/>
        public string legal_form_code {
            get {
                return this.legal_form_codeField;
            }
            set {
                this.legal_form_codeField = value;
            }
        }
        
        /// <remarks/>
        public string legal_form_text {
            get {
                return this.legal_form_textField;
            }
            set {
                this.legal_form_textField = value;
            }
        }
        
        /// <remarks/>
        public string indication_organisation_code {
            get {
                return this.indication_organisation_codeField;
            }
            set {
                this.indication_organisation_codeField = value;
            }
        }
        
        /// <remarks/>
        public string legal_name {
            get {
                return this.legal_nameField;
            }
            set {
                this.legal_nameField = value;
            }
        }
        
        /// <remarks/>
        public string trade_name_45 {
            get {
                return this.trade_name_45Field;
            }
            set {
                this.trade_name_45Field = value;
            }
        }
        
        /// <remarks/>
        public string trade_name_full {
            get {
                return this.trade_name_fullField;
            }
            set {
                this.trade_name_fullField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("item", IsNullable=false)]
        public string[] trade_names {
            get {
                return this.trade_namesField;
            }
            set {
                this.trade_namesField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessFormattedAddress establishment_address {
            get {
                return this.establishment_addressField;
            }
            set {
                this.establishment_addressField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessFormattedAddress correspondence_address {
            get {
                return this.correspondence_addressField;
            }
            set {
                this.correspondence_addressField = value;
            }
        }
        
        /// <remarks/>
        public string telephone_number {
            get {
                return this.telephone_numberField;
            }
            set {
                this.telephone_numberField = value;
            }
        }
        
        /// <remarks/>
        public string mobile_number {
            get {
                return this.mobile_numberField;
            }
            set {
                this.mobile_numberField = value;
            }
        }
        
        /// <remarks/>
        public string domain_name {
            get {
                return this.domain_nameField;
            }
            set {
                this.domain_nameField = value;
            }
        }
        
        /// <remarks/>
        public string contact_title1 {
            get {
                return this.contact_title1Field;
            }
            set {
                this.contact_title1Field = value;
            }
        }
        
        /// <remarks/>
        public string contact_title2 {
            get {
                return this.contact_title2Field;
            }
            set {
                this.contact_title2Field = value;
            }
        }
        
        /// <remarks/>
        public string contact_initials {
            get {
                return this.contact_initialsField;
            }
            set {
                this.contact_initialsField = value;
            }
        }
        
        /// <remarks/>
        public string contact_prefix {
            get {
                return this.contact_prefixField;
            }
            set {
                this.contact_prefixField = value;
            }
        }
        
        /// <remarks/>
        public string contact_surname {
            get {
                return this.contact_surnameField;
            }
            set {
                this.contact_surnameField = value;
            }
        }
        
        /// <remarks/>
        public string contact_gender {
            get {
                return this.contact_genderField;
            }
            set {
                this.contact_genderField = value;
            }
        }
        
        /// <remarks/>
        public string primary_sbi_code {
            get {
                return this.primary_sbi_codeField;
            }
            set {
                this.primary_sbi_codeField = value;
            }
        }
        
        /// <remarks/>
        public string secondary_sbi_code1 {
            get {
                return this.secondary_sbi_code1Field;
            }
            set {
                this.secondary_sbi_code1Field = value;
            }
        }
        
        /// <remarks/>
        public string secondary_sbi_code2 {
            get {
                return this.secondary_sbi_code2Field;
            }
            set {
                this.secondary_sbi_code2Field = value;
            }
        }
        
        /// <remarks/>
        public string primary_sbi_code_text {
            get {
                return this.primary_sbi_code_textField;
            }
            set {
                this.primary_sbi_code_textField = value;
            }
        }
        
        /// <remarks/>
        public string secondary_sbi_code1_text {
            get {
                return this.secondary_sbi_code1_textField;
            }
            set {
                this.secondary_sbi_code1_textField = value;
            }
        }
        
        /// <remarks/>
        public string secondary_sbi_code2_text {
            get {
                return this.secondary_sbi_code2_textField;
            }
            set {
                this.secondary_sbi_code2_textField = value;
            }
        }
        
        /// <remarks/>
        public int personnel {
            get {
                return this.personnelField;
            }
            set {
                this.personnelField = value;
            }
        }
        
        /// <remarks/>
        public int class_personnel {
            get {
                return this.class_personnelField;
            }
            set {
                this.class_personnelField = value;
            }
        }
        
        /// <remarks/>
        public int personnel_fulltime {
            get {
                return this.personnel_fulltimeField;
            }
            set {
                this.personnel_fulltimeField = value;
            }
        }
        
        /// <remarks/>
        public int class_personnel_fulltime {
            get {
                return this.class_personnel_fulltimeField;
            }
            set {
                this.class_personnel_fulltimeField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessDateV3 personnel_reference_date {
            get {
                return this.personnel_reference_dateField;
            }
            set {
                this.personnel_reference_dateField = value;
            }
        }
        
        /// <remarks/>
        public int personnel_ci {
            get {
                return this.personnel_ciField;
            }
            set {
                this.personnel_ciField = value;
            }
        }
        
        /// <remarks/>
        public int class_personnel_ci {
            get {
                return this.class_personnel_ciField;
            }
            set {
                this.class_personnel_ciField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessDateV3 personnel_ci_reference_date {
            get {
                return this.personnel_ci_reference_dateField;
            }
            set {
                this.personnel_ci_reference_dateField = value;
            }
        }
        
        /// <remarks/>
        public bool indication_import {
            get {
                return this.indication_importField;
            }
            set {
                this.indication_importField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool indication_importSpecified {
            get {
                return this.indication_importFieldSpecified;
            }
            set {
                this.indication_importFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool indication_export {
            get {
                return this.indication_exportField;
            }
            set {
                this.indication_exportField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool indication_exportSpecified {
            get {
                return this.indication_exportFieldSpecified;
            }
            set {
                this.indication_exportFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool indication_economically_active {
            get {
                return this.indication_economically_activeField;
            }
            set {
                this.indication_economically_activeField = value;
            }
        }
        
        /// <remarks/>
        public bool indication_non_mailing {
            get {
                return this.indication_non_mailingField;
            }
            set {
                this.indication_non_mailingField = value;
            }
        }
        
        /// <remarks/>
        public bool indication_bankruptcy {
            get {
                return this.indication_bankruptcyField;
            }
            set {
                this.indication_bankruptcyField = value;
            }
        }
        
        /// <remarks/>
        public bool indication_dip {
            get {
                return this.indication_dipField;
            }
            set {
                this.indication_dipField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("item", IsNullable=false)]
        public DutchBusinessInsolvency[] insolvencies {
            get {
                return this.insolvenciesField;
            }
            set {
                this.insolvenciesField = value;
            }
        }
        
        /// <remarks/>
        public long authorized_share_capital {
            get {
                return this.authorized_share_capitalField;
            }
            set {
                this.authorized_share_capitalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool authorized_share_capitalSpecified {
            get {
                return this.authorized_share_capitalFieldSpecified;
            }
            set {
                this.authorized_share_capitalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string authorized_share_capital_currency {
            get {
                return this.authorized_share_capital_currencyField;
            }
            set {
                this.authorized_share_capital_currencyField = value;
            }
        }
        
        /// <remarks/>
        public long paid_up_share_capital {
            get {
                return this.paid_up_share_capitalField;
            }
            set {
                this.paid_up_share_capitalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool paid_up_share_capitalSpecified {
            get {
                return this.paid_up_share_capitalFieldSpecified;
            }
            set {
                this.paid_up_share_capitalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string paid_up_share_capital_currency {
            get {
                return this.paid_up_share_capital_currencyField;
            }
            set {
                this.paid_up_share_capital_currencyField = value;
            }
        }
        
        /// <remarks/>
        public long issued_share_capital {
            get {
                return this.issued_share_capitalField;
            }
            set {
                this.issued_share_capitalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool issued_share_capitalSpecified {
            get {
                return this.issued_share_capitalFieldSpecified;
            }
            set {
                this.issued_share_capitalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string issued_share_capital_currency {
            get {
                return this.issued_share_capital_currencyField;
            }
            set {
                this.issued_share_capital_currencyField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessDateV3 founding_date {
            get {
                return this.founding_dateField;
            }
            set {
                this.founding_dateField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessDateV3 discontinuation_date {
            get {
                return this.discontinuation_dateField;
            }
            set {
                this.discontinuation_dateField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessDateV3 continuation_date {
            get {
                return this.continuation_dateField;
            }
            set {
                this.continuation_dateField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessDateV3 establishment_date {
            get {
                return this.establishment_dateField;
            }
            set {
                this.establishment_dateField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessAnnualFinancialStatementSummary annual_financial_statement_summary {
            get {
                return this.annual_financial_statement_summaryField;
            }
            set {
                this.annual_financial_statement_summaryField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessStructure structure {
            get {
                return this.structureField;
            }
            set {
                this.structureField = value;
            }
        }
        
        /// <remarks/>
        public DutchBusinessSBICollection sbi_collection {
            get {
                return this.sbi_collectionField;
            }
            set {
                this.sbi_collectionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.webservices.nl/soap/")]
    [System.Xml.Serialization.XmlRootAttribute("HeaderAuthenticate", Namespace="http://www.webservices.nl/soap/", IsNullable=false)]
    public class HeaderAuthenticateType : System.Web.Services.Protocols.SoapHeader {
        
        private string reactidField;
        
        /// <remarks/>
        public string reactid {
            get {
                return this.reactidField;
            }
            set {
                this.reactidField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.webservices.nl/soap/")]
    [System.Xml.Serialization.XmlRootAttribute("HeaderLogin", Namespace="http://www.webservices.nl/soap/", IsNullable=false)]
    public class HeaderLoginType : System.Web.Services.Protocols.SoapHeader {
        
        private string usernameField;
        
        private string passwordField;
        
        /// <remarks/>
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        /// <remarks/>
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Webservices.nlBinding", Namespace="http://www.webservices.nl/soap/")]
    public class Webservicesnl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private HeaderLoginType headerLoginField;
        
        private HeaderAuthenticateType headerAuthenticateField;
        
        /// <remarks/>
        public Webservicesnl() {
            this.Url = "https://ws1.webservices.nl:443/soap_doclit.php";
        }
        
        /// <remarks/>
        public HeaderLoginType HeaderLogin {
            get {
                return this.headerLoginField;
            }
            set {
                this.headerLoginField = value;
            }
        }
        
        /// <remarks/>
        public HeaderAuthenticateType HeaderAuthenticate {
            get {
                return this.headerAuthenticateField;
            }
            set {
                this.headerAuthenticateField = value;
            }
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("HeaderAuthenticate", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("HeaderLogin")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://ws1.webservices.nl/soap_doclit.php/dutchBusinessGetDossierV3", RequestNamespace="http://www.webservices.nl/soap/", ResponseNamespace="http://www.webservices.nl/soap/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public DutchBusinessDossierV3 dutchBusinessGetDossierV3(string dossier_number, string establishment_number) {
            object[] results = this.Invoke("dutchBusinessGetDossierV3", new object[] {
                        dossier_number,
                        establishment_number});
            return ((DutchBusinessDossierV3)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("HeaderAuthenticate", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("HeaderLogin")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://ws1.webservices.nl/soap_doclit.php/dutchBusinessGetVatNumber", RequestNamespace="http://www.webservices.nl/soap/", ResponseNamespace="http://www.webservices.nl/soap/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public DutchBusinessVatNumber dutchBusinessGetVatNumber(string dossier_number) {
            object[] results = this.Invoke("dutchBusinessGetVatNumber", new object[] {
                        dossier_number});
            return ((DutchBusinessVatNumber)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("HeaderAuthenticate", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("HeaderLogin")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://ws1.webservices.nl/soap_doclit.php/dutchBusinessUpdateAddDossier", RequestNamespace="http://www.webservices.nl/soap/", ResponseNamespace="http://www.webservices.nl/soap/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void dutchBusinessUpdateAddDossier(string dossier_number, string establishment_number) {
            this.Invoke("dutchBusinessUpdateAddDossier", new object[] {
                        dossier_number,
                        establishment_number});
        }
    
    }
}

#pragma warning restore 1591

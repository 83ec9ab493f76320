// Generated the way aapt writes it for a Xamarin.Android project: one const per resource.
namespace FenleFen.Droid
{
	public partial class Resource
	{
		public partial class Attribute
		{
			public const int colorPrimary = 2130771968;
		}
		public partial class Color
		{
			public const int orange_button = 2131034112;
			public const int primary = 2131034113;
		}
		public partial class Id
		{
			public const int address = 2131361792;
			public const int ApprovalSend = 2131361793;
			public const int btnApprove = 2131361794;
			public const int btnDate = 2131361795;
			public const int btnDecouple = 2131361796;
			public const int btnLogin = 2131361797;
			public const int btnMap = 2131361798;
			public const int btnOk = 2131361799;
			public const int btnOtherClient = 2131361800;
			public const int btnReject = 2131361801;
			public const int btnReload = 2131361802;
			public const int btnSave = 2131361803;
			public const int btnSelectPicture = 2131361804;
			public const int btnSend = 2131361805;
			public const int btnTakePicture = 2131361806;
			public const int btnUpload = 2131361807;
			public const int chkEstablished = 2131361808;
			public const int Content = 2131361809;
			public const int content_frame = 2131361934;
			public const int DocumentAdd = 2131361810;
			public const int DocumentShare = 2131361811;
			public const int drawer_layout = 2131361812;
			public const int grpOption = 2131361813;
			public const int imgLogo = 2131361814;
			public const int lblClient = 2131361815;
			public const int lblDate = 2131361816;
			public const int lblUser = 2131361817;
			public const int left_drawer = 2131361818;
			public const int lstAgreements = 2131361819;
			public const int lstClients = 2131361820;
			public const int lstDossier = 2131361821;
			public const int lstFiles = 2131361822;
			public const int lstMetadata = 2131361823;
			public const int lstNews = 2131361824;
			public const int menu_aproval = 2131361825;
			public const int menu_contact = 2131361826;
			public const int menu_dashboard = 2131361827;
			public const int menu_dossier = 2131361828;
			public const int menu_news = 2131361829;
			public const int menu_signout = 2131361830;
			public const int nav_view = 2131361831;
			public const int rbImage = 2131361832;
			public const int rbPdf = 2131361833;
			public const int sort_docdate_asc = 2131361834;
			public const int sort_docdate_desc = 2131361835;
			public const int sort_docname_asc = 2131361836;
			public const int sort_docname_desc = 2131361837;
			public const int toolbar = 2131361838;
			public const int txtActive = 2131361839;
			public const int txtAddressLine1 = 2131361840;
			public const int txtAddressLine2 = 2131361841;
			public const int txtClient = 2131361842;
			public const int txtCode = 2131361843;
			public const int txtContent = 2131361844;
			public const int txtDate = 2131361845;
			public const int txtDetail = 2131361846;
			public const int txtDocument = 2131361847;
			public const int txtEmail = 2131361848;
			public const int txtFile = 2131361849;
			public const int txtFilename = 2131361850;
			public const int txtForgot = 2131361851;
			public const int txtInstruction = 2131361852;
			public const int txtIntro = 2131361853;
			public const int txtIntroduction = 2131361854;
			public const int txtKey = 2131361855;
			public const int txtLabel = 2131361856;
			public const int txtMinLength = 2131361857;
			public const int txtName = 2131361858;
			public const int txtOffice = 2131361859;
			public const int txtPassword = 2131361860;
			public const int txtPhone = 2131361861;
			public const int txtPin = 2131361862;
			public const int txtReadFirst = 2131361863;
			public const int txtSms = 2131361864;
			public const int txtSmsIntro = 2131361865;
			public const int txtStatus = 2131361866;
			public const int txtTitle = 2131361867;
			public const int txtUser = 2131361868;
			public const int txtUsername = 2131361869;
			public const int txtValue = 2131361870;
		}
		public partial class Layout
		{
			public const int activity_main = 2131492864;
			public const int fragment_approval = 2131492865;
			public const int fragment_approval_annual = 2131492866;
			public const int fragment_approval_comment = 2131492867;
			public const int fragment_approval_detail = 2131492868;
			public const int fragment_approval_send = 2131492869;
			public const int fragment_clients = 2131492870;
			public const int fragment_contact = 2131492871;
			public const int fragment_dashboard = 2131492872;
			public const int fragment_document = 2131492873;
			public const int fragment_document_add = 2131492874;
			public const int fragment_dossier = 2131492875;
			public const int fragment_login = 2131492876;
			public const int fragment_menu = 2131492877;
			public const int fragment_news = 2131492878;
			public const int fragment_news_detail = 2131492879;
			public const int fragment_pincode_add = 2131492880;
			public const int fragment_pincode_login = 2131492881;
			public const int fragment_txtviewer = 2131492882;
			public const int item_approval = 2131492883;
			public const int item_approval_file = 2131492884;
			public const int item_approval_metadata = 2131492885;
			public const int item_archive_file = 2131492886;
			public const int item_client = 2131492887;
			public const int item_dossier = 2131492888;
			public const int item_metadata = 2131492889;
			public const int item_news = 2131492890;
			public const int LoginActivity = 2131492891;
		}
		public partial class Menu
		{
			public const int menu_approval = 2131558400;
			public const int menu_dossier = 2131558401;
			public const int menu_navigation = 2131558402;
		}
		public partial class Mipmap
		{
			public const int icon = 2131623936;
		}
		public partial class String
		{
			public const int app_name = 2131755008;
			public const int menu_close = 2131755009;
			public const int menu_open = 2131755010;
		}
		public partial class Style
		{
			public const int AppTheme_Almedor_default = 2131820544;
			public const int AppTheme_Alvoto_Default = 2131820545;
			public const int AppTheme_Belviren_default = 2131820546;
			public const int AppTheme_Bg_Default = 2131820547;
			public const int AppTheme_Bol_Bol = 2131820548;
			public const int AppTheme_Bradevia_Default = 2131820549;
			public const int AppTheme_Calnevia_Default = 2131820550;
			public const int AppTheme_Contour_default = 2131820551;
			public const int AppTheme_Dordavia_Default = 2131820552;
			public const int AppTheme_Evteren_Default = 2131820553;
			public const int AppTheme_FenleFen_Default = 2131820554;
			public const int AppTheme_FenleFen_Default2 = 2131820555;
			public const int AppTheme_FenleFen_Test_Default = 2131820556;
			public const int AppTheme_FenraTec_Fenratec = 2131820557;
			public const int AppTheme_Fenvania_Default = 2131820558;
			public const int AppTheme_FenvoZo_Fenvozo = 2131820559;
			public const int AppTheme_Garbenor_Garbenor = 2131820560;
			public const int AppTheme_Garvitec_Garvitec = 2131820561;
			public const int AppTheme_Ixberix_Ixberix = 2131820562;
			public const int AppTheme_JalvaNor_Default = 2131820563;
			public const int AppTheme_LORVENEX_Default = 2131820564;
			public const int AppTheme_MelnoLio_Default = 2131820565;
			public const int AppTheme_Mirora_Default = 2131820566;
			public const int AppTheme_Norsalor_Default = 2131820567;
			public const int AppTheme_Norsarix_Default = 2131820568;
			public const int AppTheme_Nortatia_Default = 2131820569;
			public const int AppTheme_Pelvaza_default = 2131820570;
			public const int AppTheme_Prilator_Default = 2131820571;
			public const int AppTheme_Quanetro_Quanetro = 2131820572;
			public const int AppTheme_Quavitix_Default = 2131820573;
			public const int AppTheme_Ralnevia_Ralnevia = 2131820574;
			public const int AppTheme_Raltetor_Default = 2131820575;
			public const int AppTheme_Scope_Default = 2131820576;
			public const int AppTheme_Selrelix_Selrelix = 2131820577;
			public const int AppTheme_Sylalia_Sylalia = 2131820578;
			public const int AppTheme_Talbetia_Default = 2131820579;
			public const int AppTheme_Teltetro_Default = 2131820580;
			public const int AppTheme_Torbetra_Default = 2131820581;
			public const int AppTheme_Wea_Default = 2131820582;
			public const int AppTheme_Welrorix_Default = 2131820583;
			public const int AppTheme_Zalnovo_Default = 2131820584;
			public const int AppTheme_Zalrezo_Default = 2131820585;
			public const int AppTheme_Zenvelio_Default = 2131820586;
			public const int MyAppTheme = 2131820587;
		}
		public partial class Xml
		{
			public const int file_paths = 2131951616;
		}
	}
}

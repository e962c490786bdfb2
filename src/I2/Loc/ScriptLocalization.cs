/*
 * Turns fixed localization term keys into translated text by forwarding each request to
 * LocalizationManager.GetTermTranslation. Four Get overloads fill in defaults for the
 * right-to-left flag, the maximum line length and number handling, so each shorter overload equals
 * the longest one with some arguments fixed. The nested Script class has one read-only static
 * property per term, and nearly every getter passes a constant "Script/..." key to the
 * one-argument Get. Nothing is stored or cached here, so every property read makes a fresh lookup
 * with whatever LocalizationManager holds at that moment. Some properties, such as Button_Hail and
 * StarterPack_Title, return fixed literals instead of calling Get.
 */
using I2.Loc;

namespace I2.Loc
{
	/// <summary>
	/// Static class with no fields: it is never instantiated and holds no state of its own. Its
	/// members are reached by type name, for example ScriptLocalization.Get(term) or
	/// ScriptLocalization.Script.Bonus. Any state a lookup depends on, such as the current language
	/// or its direction, lives in LocalizationManager and is read at call time, not copied here.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// Default overload that every generated property below uses. FixForRTL is read from
		/// LocalizationManager.IsRight2Left on each call, so a later change to that value affects
		/// later calls without the caller passing anything new. The line length is fixed at 0 and
		/// ignoreNumbers at false. Example: Get("Script/Bonus") becomes
		/// GetTermTranslation("Script/Bonus", LocalizationManager.IsRight2Left, 0, false).
		/// </summary>
		public static string Get( string Term )									{ return LocalizationManager.GetTermTranslation (Term, LocalizationManager.IsRight2Left, 0, false); }
		/// <summary>
		/// Lets the caller set the right-to-left flag directly instead of taking IsRight2Left.
		/// Passing false sends false whatever IsRight2Left currently holds, and passing true sends
		/// true even when it is false. The line length is still 0 and ignoreNumbers is still false,
		/// which matches the one-argument form in every respect except the flag's source.
		/// </summary>
		public static string Get( string Term, bool FixForRTL )					{ return LocalizationManager.GetTermTranslation (Term, FixForRTL, 0, false); }
		/// <summary>
		/// Adds the maximum line length and passes it through unchanged. The shorter overloads send
		/// 0 here. What a nonzero value does to the text is decided inside GetTermTranslation, not
		/// in this class. Example: Get("Script/Victory", true, 20) becomes
		/// GetTermTranslation("Script/Victory", true, 20, false).
		/// </summary>
		public static string Get( string Term, bool FixForRTL, int maxLineLengthForRTL )	{ return LocalizationManager.GetTermTranslation (Term, FixForRTL, maxLineLengthForRTL, false); }
		/// <summary>
		/// Full form: every argument goes one-to-one to GetTermTranslation. The shorter overloads
		/// equal this one called with (IsRight2Left, 0, false), (FixForRTL, 0, false) and
		/// (FixForRTL, maxLineLengthForRTL, false). If GetTermTranslation gains or changes a
		/// parameter, all four overloads must be updated together so their defaults stay
		/// consistent.
		/// </summary>
		public static string Get( string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers ) { return LocalizationManager.GetTermTranslation (Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers); }

		/// <summary>
		/// One read-only static property per term in the "Script" category. Each key is the literal
		/// "Script/" followed by the term name, and that literal is the only thing the lookup sees.
		/// Renaming a property therefore leaves the fetched term unchanged, while editing the
		/// string literal changes which term is fetched. Where a term name holds a character an
		/// identifier cannot hold, such as a space or '!', the property name uses an underscore
		/// instead and the key keeps the original character.
		/// </summary>
		public static class Script
		{
			/// <summary>
			/// Each getter has no backing field, so every read of a property calls Get again. A
			/// caller that stores the returned string keeps the text of the language that was
			/// active when it read it, and must read the property again to see a different
			/// language.
			/// </summary>
			public static string ActionText_Build                              { get { return Get("Script/ActionText_Build"); } }
			public static string ActionText_Destroy                            { get { return Get("Script/ActionText_Destroy"); } }
			public static string ActionText_Harvest                            { get { return Get("Script/ActionText_Harvest"); } }
			/// <summary>
			/// Single-word terms follow the same rule as prefixed ones. The key is the full literal
			/// "Script/Activate", so the category prefix is part of every key and is never added
			/// later by Get.
			/// </summary>
			public static string Activate                                      { get { return Get("Script/Activate"); } }
			public static string AddTime                                       { get { return Get("Script/AddTime"); } }
			/// <summary>
			/// Header and Body are separate terms with separate keys. Filling both parts of one
			/// dialog takes two property reads, and each read is its own call through
			/// GetTermTranslation.
			/// </summary>
			public static string Android_BackExitConfirm_Body                  { get { return Get("Script/Android_BackExitConfirm_Body"); } }
			public static string Android_BackExitConfirm_Header                { get { return Get("Script/Android_BackExitConfirm_Header"); } }
			public static string Banner_AllLandHealed                          { get { return Get("Script/Banner_AllLandHealed"); } }
			public static string Bonus                                         { get { return Get("Script/Bonus"); } }
			public static string BonusVault                                    { get { return Get("Script/BonusVault"); } }
			/// <summary>
			/// The three chest names here, at Silver_Chest and at Golden_Chest are independent
			/// properties with independent keys. Nothing links them as tiers in this class, so a
			/// new tier needs its own property and its own key.
			/// </summary>
			public static string Bronze_Chest                                  { get { return Get("Script/Bronze_Chest"); } }
			/// <summary>
			/// The Button_ terms are plain lookups with no arguments. Any casing, punctuation or
			/// emphasis a label shows comes from the returned text, not from formatting in this
			/// file.
			/// </summary>
			public static string Button_Accept                                 { get { return Get("Script/Button_Accept"); } }
			public static string Button_Awesome                                { get { return Get("Script/Button_Awesome"); } }
			public static string Button_Cancel                                 { get { return Get("Script/Button_Cancel"); } }
			public static string Button_Continue                               { get { return Get("Script/Button_Continue"); } }
			public static string Button_Disable                                { get { return Get("Script/Button_Disable"); } }
			public static string Button_Discuss                                { get { return Get("Script/Button_Discuss"); } }
			public static string Button_EmailDev                               { get { return Get("Script/Button_EmailDev"); } }
			public static string Button_Enable                                 { get { return Get("Script/Button_Enable"); } }
			public static string Button_Exit                                   { get { return Get("Script/Button_Exit"); } }
			public static string Button_Finish                                 { get { return Get("Script/Button_Finish"); } }
			public static string Button_GotIt                                  { get { return Get("Script/Button_GotIt"); } }
			/// <summary>
			/// Returns a fixed string literal and never calls Get. No term is looked up,
			/// IsRight2Left is not read, and the same text comes back whatever language is active.
			/// Changing this label means editing the literal here, because an entry in the
			/// localization source is not consulted for it.
			/// </summary>
			public static string Button_Hail                                   { get { return "去商店"; } }
			public static string Button_HideThis                               { get { return Get("Script/Button_HideThis"); } }
			public static string Button_Merge                                  { get { return Get("Script/Button_Merge"); } }
			public static string Button_NoThanks                               { get { return Get("Script/Button_NoThanks"); } }
			public static string Button_Okay                                   { get { return Get("Script/Button_Okay"); } }
			public static string Button_OkayExclaim                            { get { return Get("Script/Button_OkayExclaim"); } }
			public static string Button_PlayCamp                               { get { return Get("Script/Button_PlayCamp"); } }
			public static string Button_Reset                                  { get { return Get("Script/Button_Reset"); } }
			public static string Button_ResetTutorial                          { get { return Get("Script/Button_ResetTutorial"); } }
			/// <summary>
			/// Button_ResetTutorial and Button_ResetTutorialQuestion use two different keys. Each
			/// property fetches only its own term, and neither is built from the other.
			/// </summary>
			public static string Button_ResetTutorialQuestion                  { get { return Get("Script/Button_ResetTutorialQuestion"); } }
			public static string Button_Right                                  { get { return Get("Script/Button_Right"); } }
			public static string Button_SaveAndClose                           { get { return Get("Script/Button_SaveAndClose"); } }
			public static string Button_Sell                                   { get { return Get("Script/Button_Sell"); } }
			public static string Button_StayHere                               { get { return Get("Script/Button_StayHere"); } }
			public static string Button_Sweet                                  { get { return Get("Script/Button_Sweet"); } }
			/// <summary>
			/// The key is passed exactly as written, capitals included: "Script/Button_TOGGLE".
			/// Whether lookups ignore case is decided inside LocalizationManager, so the key should
			/// be kept letter for letter.
			/// </summary>
			public static string Button_TOGGLE                                 { get { return Get("Script/Button_TOGGLE"); } }
			public static string Button_Trash                                  { get { return Get("Script/Button_Trash"); } }
			public static string Button_WatchForEgg                            { get { return Get("Script/Button_WatchForEgg"); } }
			/// <summary>
			/// Some Button terms have no underscore after "Button", for example
			/// "Script/ButtonBuyInShop" next to "Script/Button_Sell". Both styles appear in the
			/// keys, and a new property must copy the exact form of its term name rather than
			/// follow the nearest neighbour.
			/// </summary>
			public static string ButtonBuyInShop                               { get { return Get("Script/ButtonBuyInShop"); } }
			public static string ButtonGetGems                                 { get { return Get("Script/ButtonGetGems"); } }
			public static string ButtonGetMoreTime                             { get { return Get("Script/ButtonGetMoreTime"); } }
			public static string ButtonJustExit                                { get { return Get("Script/ButtonJustExit"); } }
			public static string CampActionsLabel                              { get { return Get("Script/CampActionsLabel"); } }
			public static string CannotSell                                    { get { return Get("Script/CannotSell"); } }
			/// <summary>
			/// The Challenge_Start_ terms are separate lookups. This class imposes no order among
			/// them, and reading them one after another makes one call per term.
			/// </summary>
			public static string Challenge_PlayChallenge                       { get { return Get("Script/Challenge_PlayChallenge"); } }
			public static string Challenge_Start_Go                            { get { return Get("Script/Challenge_Start_Go"); } }
			public static string Challenge_Start_Goal                          { get { return Get("Script/Challenge_Start_Goal"); } }
			public static string Challenge_Start_Make                          { get { return Get("Script/Challenge_Start_Make"); } }
			public static string Challenge_Start_Ready                         { get { return Get("Script/Challenge_Start_Ready"); } }
			public static string Challenge_Start_ReadyIn                       { get { return Get("Script/Challenge_Start_ReadyIn"); } }
			public static string Challenge_Start_Set                           { get { return Get("Script/Challenge_Start_Set"); } }
			/// <summary>
			/// Challenge_Type and its three sub-terms are four unrelated keys as far as this class
			/// is concerned. There is no switch or table here that maps a challenge type value to a
			/// property; the caller names the property it wants.
			/// </summary>
			public static string Challenge_Type                                { get { return Get("Script/Challenge_Type"); } }
			public static string Challenge_Type_Horde                          { get { return Get("Script/Challenge_Type_Horde"); } }
			public static string Challenge_Type_Rush                           { get { return Get("Script/Challenge_Type_Rush"); } }
			public static string Challenge_Type_Trick                          { get { return Get("Script/Challenge_Type_Trick"); } }
			/// <summary>
			/// The Chest_ terms return whole strings. Numbers or names that a message may need are
			/// not inserted here, because Get receives only the key.
			/// </summary>
			public static string Chest_Full                                    { get { return Get("Script/Chest_Full"); } }
			public static string Chest_Guaranteed                              { get { return Get("Script/Chest_Guaranteed"); } }
			public static string Chest_Precious                                { get { return Get("Script/Chest_Precious"); } }
			public static string Chest_Room_Collect                            { get { return Get("Script/Chest_Room_Collect"); } }
			public static string Chest_Tier                                    { get { return Get("Script/Chest_Tier"); } }
			/// <summary>
			/// The ChildMode_ labels and the Dialog_ChildMode_ and Dialog_EnableChildMode_ entries
			/// further down use different prefixes. They are independent keys, so all of them must
			/// be kept when the feature's texts are reworked.
			/// </summary>
			public static string ChildMode_CurrentSetting                      { get { return Get("Script/ChildMode_CurrentSetting"); } }
			public static string ChildMode_Disable                             { get { return Get("Script/ChildMode_Disable"); } }
			public static string ChildMode_Enable                              { get { return Get("Script/ChildMode_Enable"); } }
			public static string ChildMode_IncorrectCode                       { get { return Get("Script/ChildMode_IncorrectCode"); } }
			/// <summary>
			/// The Cloud_Modal_ entries come in Header and Body pairs: CannotConnectGeneric,
			/// ConnectFB_Fail, ConnectFB_Success, DisconnectFB_Success and RetrieveSaveFailed. The
			/// key for each half is its own literal, so adding a pair means adding two properties.
			/// </summary>
			public static string Cloud_Modal_CannotConnectGeneric_Body         { get { return Get("Script/Cloud_Modal_CannotConnectGeneric_Body"); } }
			public static string Cloud_Modal_CannotConnectGeneric_Header       { get { return Get("Script/Cloud_Modal_CannotConnectGeneric_Header"); } }
			public static string Cloud_Modal_ConnectFB_Fail_Body               { get { return Get("Script/Cloud_Modal_ConnectFB_Fail_Body"); } }
			public static string Cloud_Modal_ConnectFB_Fail_Header             { get { return Get("Script/Cloud_Modal_ConnectFB_Fail_Header"); } }
			public static string Cloud_Modal_ConnectFB_Success_Body            { get { return Get("Script/Cloud_Modal_ConnectFB_Success_Body"); } }
			public static string Cloud_Modal_ConnectFB_Success_Header          { get { return Get("Script/Cloud_Modal_ConnectFB_Success_Header"); } }
			public static string Cloud_Modal_DisconnectFB_Success_Body         { get { return Get("Script/Cloud_Modal_DisconnectFB_Success_Body"); } }
			public static string Cloud_Modal_DisconnectFB_Success_Header       { get { return Get("Script/Cloud_Modal_DisconnectFB_Success_Header"); } }
			public static string Cloud_Modal_RetrieveSaveFailed_Body           { get { return Get("Script/Cloud_Modal_RetrieveSaveFailed_Body"); } }
			public static string Cloud_Modal_RetrieveSaveFailed_Header         { get { return Get("Script/Cloud_Modal_RetrieveSaveFailed_Header"); } }
			public static string Cloud_Problem_Dialog_Body                     { get { return Get("Script/Cloud_Problem_Dialog_Body"); } }
			public static string Cloud_Problem_Dialog_Header                   { get { return Get("Script/Cloud_Problem_Dialog_Header"); } }
			/// <summary>
			/// CloudSave on its own is one term, and the CloudSave_ entries are further terms. The
			/// shared prefix is only part of each key's text; reading CloudSave does not load or
			/// imply the others.
			/// </summary>
			public static string CloudSave                                     { get { return Get("Script/CloudSave"); } }
			public static string CloudSave_DragonPowerProgress                 { get { return Get("Script/CloudSave_DragonPowerProgress"); } }
			public static string CloudSave_FirstTimeGems_Received_Body         { get { return Get("Script/CloudSave_FirstTimeGems_Received_Body"); } }
			public static string CloudSave_FirstTimeGems_Received_Header       { get { return Get("Script/CloudSave_FirstTimeGems_Received_Header"); } }
			/// <summary>
			/// Days, Hours and Minutes each have a Singular and a Plural property, and JustNow,
			/// Preface and SavingNow stand alone. Get receives no count, so this class makes no
			/// singular or plural choice: the caller picks the property, and that property's term
			/// is what is returned.
			/// </summary>
			public static string CloudSave_LastSave_Days_Plural                { get { return Get("Script/CloudSave_LastSave_Days_Plural"); } }
			public static string CloudSave_LastSave_Days_Singular              { get { return Get("Script/CloudSave_LastSave_Days_Singular"); } }
			public static string CloudSave_LastSave_Hours_Plural               { get { return Get("Script/CloudSave_LastSave_Hours_Plural"); } }
			public static string CloudSave_LastSave_Hours_Singular             { get { return Get("Script/CloudSave_LastSave_Hours_Singular"); } }
			public static string CloudSave_LastSave_JustNow                    { get { return Get("Script/CloudSave_LastSave_JustNow"); } }
			public static string CloudSave_LastSave_Minutes_Plural             { get { return Get("Script/CloudSave_LastSave_Minutes_Plural"); } }
			public static string CloudSave_LastSave_Minutes_Singular           { get { return Get("Script/CloudSave_LastSave_Minutes_Singular"); } }
			public static string CloudSave_LastSave_Preface                    { get { return Get("Script/CloudSave_LastSave_Preface"); } }
			public static string CloudSave_LastSave_SavingNow                  { get { return Get("Script/CloudSave_LastSave_SavingNow"); } }
			/// <summary>
			/// The SaveFound terms return text only. Any progress or time values they describe are
			/// not computed or inserted by this class.
			/// </summary>
			public static string CloudSave_SaveFound_MostProgress              { get { return Get("Script/CloudSave_SaveFound_MostProgress"); } }
			public static string CloudSave_SaveFound_When                      { get { return Get("Script/CloudSave_SaveFound_When"); } }
			public static string CloudSave_StarProgress                        { get { return Get("Script/CloudSave_StarProgress"); } }
			/// <summary>
			/// Upload has three outcomes, Confirm, Fail and Success, and Confirm adds a Button
			/// term. Each of these seven properties is its own lookup, and none is derived from
			/// another.
			/// </summary>
			public static string CloudSave_Upload_UploadConfirm_Body           { get { return Get("Script/CloudSave_Upload_UploadConfirm_Body"); } }
			public static string CloudSave_Upload_UploadConfirm_Button         { get { return Get("Script/CloudSave_Upload_UploadConfirm_Button"); } }
			public static string CloudSave_Upload_UploadConfirm_Header         { get { return Get("Script/CloudSave_Upload_UploadConfirm_Header"); } }
			public static string CloudSave_Upload_UploadFail_Body              { get { return Get("Script/CloudSave_Upload_UploadFail_Body"); } }
			public static string CloudSave_Upload_UploadFail_Header            { get { return Get("Script/CloudSave_Upload_UploadFail_Header"); } }
			public static string CloudSave_Upload_UploadSuccess_Body           { get { return Get("Script/CloudSave_Upload_UploadSuccess_Body"); } }
			public static string CloudSave_Upload_UploadSuccess_Header         { get { return Get("Script/CloudSave_Upload_UploadSuccess_Header"); } }
			/// <summary>
			/// CoinStorage here and StoneStorage further down are separate keys, as are the related
			/// Storage_CoinsFull and Storage_StoneFull.
			/// </summary>
			public static string CoinStorage                                   { get { return Get("Script/CoinStorage"); } }
			public static string ComboBonus                                    { get { return Get("Script/ComboBonus"); } }
			/// <summary>
			/// Every Competition term in this run carries the whole long prefix inside its key
			/// literal. The competition is not a parameter, so a different competition would need
			/// its own set of properties and keys.
			/// </summary>
			public static string Competition_Dec_2017_End_Event_First          { get { return Get("Script/Competition_Dec_2017_End_Event_First"); } }
			public static string Competition_Dec_2017_End_Event_Second         { get { return Get("Script/Competition_Dec_2017_End_Event_Second"); } }
			/// <summary>
			/// End_Event_Th and End_Event_Third are two distinct keys. Each fetches its own term,
			/// and neither is a shortened or lengthened form of the other in this class.
			/// </summary>
			public static string Competition_Dec_2017_End_Event_Th             { get { return Get("Script/Competition_Dec_2017_End_Event_Th"); } }
			public static string Competition_Dec_2017_End_Event_Third          { get { return Get("Script/Competition_Dec_2017_End_Event_Third"); } }
			public static string Competition_Dec_2017_End_Event_Title          { get { return Get("Script/Competition_Dec_2017_End_Event_Title"); } }
			public static string Competition_Dec_2017_Extra_Life_Full_Refill   { get { return Get("Script/Competition_Dec_2017_Extra_Life_Full_Refill"); } }
			/// <summary>
			/// The key text must match the term source letter for letter, exactly as written here.
			/// Renaming the property to another spelling leaves the lookup unchanged; editing the
			/// literal makes Get fetch a different term.
			/// </summary>
			public static string Competition_Dec_2017_Leadeboard_Final_Results { get { return Get("Script/Competition_Dec_2017_Leadeboard_Final_Results"); } }
			/// <summary>
			/// The trailing 1 is part of the key. No threshold value is computed or inserted here;
			/// the property returns whatever text that term holds.
			/// </summary>
			public static string Competition_Dec_2017_Level_Score_Threshold1   { get { return Get("Script/Competition_Dec_2017_Level_Score_Threshold1"); } }
			public static string Competition_Dec_2017_Name                     { get { return Get("Script/Competition_Dec_2017_Name"); } }
			public static string Competition_Dec_2017_Player_Name_Title        { get { return Get("Script/Competition_Dec_2017_Player_Name_Title"); } }
			/// <summary>
			/// The returned text is passed back as is. No string formatting or substitution happens
			/// anywhere in this file, so any placeholder inside the translation stays there for the
			/// caller to fill.
			/// </summary>
			public static string Competition_Dec_2017_Shop_Get_x               { get { return Get("Script/Competition_Dec_2017_Shop_Get_x"); } }
			/// <summary>
			/// Five tier names, Bronze, Diamond, Gold, Platinum and Silver, each have their own
			/// property. Their order here follows the names and carries no ranking.
			/// </summary>
			public static string Competition_Dec_2017_Tier_Bronze              { get { return Get("Script/Competition_Dec_2017_Tier_Bronze"); } }
			public static string Competition_Dec_2017_Tier_Diamond             { get { return Get("Script/Competition_Dec_2017_Tier_Diamond"); } }
			public static string Competition_Dec_2017_Tier_Gold                { get { return Get("Script/Competition_Dec_2017_Tier_Gold"); } }
			public static string Competition_Dec_2017_Tier_Platinum            { get { return Get("Script/Competition_Dec_2017_Tier_Platinum"); } }
			public static string Competition_Dec_2017_Tier_Silver              { get { return Get("Script/Competition_Dec_2017_Tier_Silver"); } }
			public static string Competition_Dec_2017_Welcome_Desc             { get { return Get("Script/Competition_Dec_2017_Welcome_Desc"); } }
			/// <summary>
			/// Competition_NoMovesLeft and its _Details term are a short label and a longer text
			/// kept under two keys. Showing both takes two reads.
			/// </summary>
			public static string Competition_NoMovesLeft                       { get { return Get("Script/Competition_NoMovesLeft"); } }
			public static string Competition_NoMovesLeft_Details               { get { return Get("Script/Competition_NoMovesLeft_Details"); } }
			public static string Competition_Spin                              { get { return Get("Script/Competition_Spin"); } }
			public static string ContentsPerished                              { get { return Get("Script/ContentsPerished"); } }
			/// <summary>
			/// Four currencies each have a Singular and a Plural term, and Currency_StoneBricks has
			/// only one. As elsewhere, no count reaches Get, so the caller chooses which form to
			/// read.
			/// </summary>
			public static string Currency_Coins_Plural                         { get { return Get("Script/Currency_Coins_Plural"); } }
			public static string Currency_Coins_Singular                       { get { return Get("Script/Currency_Coins_Singular"); } }
			public static string Currency_Energy_Plural                        { get { return Get("Script/Currency_Energy_Plural"); } }
			public static string Currency_Energy_Singular                      { get { return Get("Script/Currency_Energy_Singular"); } }
			public static string Currency_Premium_Plural                       { get { return Get("Script/Currency_Premium_Plural"); } }
			public static string Currency_Premium_Singular                     { get { return Get("Script/Currency_Premium_Singular"); } }
			public static string Currency_Stone_Plural                         { get { return Get("Script/Currency_Stone_Plural"); } }
			public static string Currency_Stone_Singular                       { get { return Get("Script/Currency_Stone_Singular"); } }
			public static string Currency_StoneBricks                          { get { return Get("Script/Currency_StoneBricks"); } }
			public static string CurrentGame                                   { get { return Get("Script/CurrentGame"); } }
			/// <summary>
			/// The property name has a double underscore because the key contains "Daily_Quest
			/// _Giver" with a space, which an identifier cannot hold. The lookup uses the key with
			/// the space, so changing the literal to match the property name would fetch a
			/// different term. The same holds for the five properties after this one.
			/// </summary>
			public static string Daily_Quest__Giver_Thanks_01                  { get { return Get("Script/Daily_Quest _Giver_Thanks_01"); } }
			public static string Daily_Quest__Giver_Thanks_02                  { get { return Get("Script/Daily_Quest _Giver_Thanks_02"); } }
			public static string Daily_Quest__Giver_Thanks_03                  { get { return Get("Script/Daily_Quest _Giver_Thanks_03"); } }
			/// <summary>
			/// ReturnsIn and TimeLeft return label text only. No time value is formatted here, so
			/// the caller combines the label with its own time string.
			/// </summary>
			public static string Daily_Quest__Giver_UI_ReturnsIn               { get { return Get("Script/Daily_Quest _Giver_UI_ReturnsIn"); } }
			public static string Daily_Quest__Giver_UI_TimeLeft                { get { return Get("Script/Daily_Quest _Giver_UI_TimeLeft"); } }
			public static string Daily_Quest__Giver_UI_YourHelp                { get { return Get("Script/Daily_Quest _Giver_UI_YourHelp"); } }
			/// <summary>
			/// This key has no space, "Script/Daily_Quest_Complete", unlike the _Giver_ group
			/// around it. The two forms sit side by side, and each literal must stay as it is.
			/// </summary>
			public static string Daily_Quest_Complete                          { get { return Get("Script/Daily_Quest_Complete"); } }
			/// <summary>
			/// Ten numbered intro terms, _01 to _10, with a two-digit suffix.
			/// "Daily_Quest_Giver_Intro_1" would be a different key from
			/// "Daily_Quest_Giver_Intro_01". There is no indexed accessor, so code that picks one
			/// by number must name the property or build the key and call Get itself.
			/// </summary>
			public static string Daily_Quest_Giver_Intro_01                    { get { return Get("Script/Daily_Quest_Giver_Intro_01"); } }
			public static string Daily_Quest_Giver_Intro_02                    { get { return Get("Script/Daily_Quest_Giver_Intro_02"); } }
			public static string Daily_Quest_Giver_Intro_03                    { get { return Get("Script/Daily_Quest_Giver_Intro_03"); } }
			public static string Daily_Quest_Giver_Intro_04                    { get { return Get("Script/Daily_Quest_Giver_Intro_04"); } }
			public static string Daily_Quest_Giver_Intro_05                    { get { return Get("Script/Daily_Quest_Giver_Intro_05"); } }
			public static string Daily_Quest_Giver_Intro_06                    { get { return Get("Script/Daily_Quest_Giver_Intro_06"); } }
			public static string Daily_Quest_Giver_Intro_07                    { get { return Get("Script/Daily_Quest_Giver_Intro_07"); } }
			public static string Daily_Quest_Giver_Intro_08                    { get { return Get("Script/Daily_Quest_Giver_Intro_08"); } }
			public static string Daily_Quest_Giver_Intro_09                    { get { return Get("Script/Daily_Quest_Giver_Intro_09"); } }
			public static string Daily_Quest_Giver_Intro_10                    { get { return Get("Script/Daily_Quest_Giver_Intro_10"); } }
			/// <summary>
			/// Days here and Time_Day and Time_Day_Plural further down are separate terms. Each
			/// property returns only its own term.
			/// </summary>
			public static string Days                                          { get { return Get("Script/Days"); } }
			public static string December_Event_Name_Christmas                 { get { return Get("Script/December_Event_Name_Christmas"); } }
			/// <summary>
			/// The two Dialog_Battery_ terms are independent lookups. Which one is shown depends on
			/// the caller; this class only returns text.
			/// </summary>
			public static string Dialog_Battery_BatterySaver                   { get { return Get("Script/Dialog_Battery_BatterySaver"); } }
			public static string Dialog_Battery_HighPerformance                { get { return Get("Script/Dialog_Battery_HighPerformance"); } }
			/// <summary>
			/// Most Dialog_ groups pair a Body with a Title, while a few use Header instead. The
			/// suffix is part of each key, so a new property must copy the exact suffix of its
			/// term.
			/// </summary>
			public static string Dialog_BoughtGems_Body                        { get { return Get("Script/Dialog_BoughtGems_Body"); } }
			public static string Dialog_CampButtonFail_Body                    { get { return Get("Script/Dialog_CampButtonFail_Body"); } }
			public static string Dialog_CampButtonFail_Title                   { get { return Get("Script/Dialog_CampButtonFail_Title"); } }
			public static string Dialog_CampStarTally_Body                     { get { return Get("Script/Dialog_CampStarTally_Body"); } }
			public static string Dialog_CannotSpendGemsChild_Body              { get { return Get("Script/Dialog_CannotSpendGemsChild_Body"); } }
			public static string Dialog_CannotSpendGemsChild_Title             { get { return Get("Script/Dialog_CannotSpendGemsChild_Title"); } }
			/// <summary>
			/// The child mode directions come in Disable and Enable forms, each with its own key.
			/// Neither text is built from the other.
			/// </summary>
			public static string Dialog_ChildMode_Directions_Disable           { get { return Get("Script/Dialog_ChildMode_Directions_Disable"); } }
			public static string Dialog_ChildMode_Directions_Enable            { get { return Get("Script/Dialog_ChildMode_Directions_Enable"); } }
			public static string Dialog_CollectDailyGems_Body                  { get { return Get("Script/Dialog_CollectDailyGems_Body"); } }
			public static string Dialog_ConfirmMerge_Body                      { get { return Get("Script/Dialog_ConfirmMerge_Body"); } }
			public static string Dialog_ConfirmPurchase_Body                   { get { return Get("Script/Dialog_ConfirmPurchase_Body"); } }
			public static string Dialog_ConfirmPurchase_Header                 { get { return Get("Script/Dialog_ConfirmPurchase_Header"); } }
			public static string Dialog_ConfirmUnlock_Body                     { get { return Get("Script/Dialog_ConfirmUnlock_Body"); } }
			public static string Dialog_DailyGems_Confirm_Body                 { get { return Get("Script/Dialog_DailyGems_Confirm_Body"); } }
			public static string Dialog_DisableChildMode_Body                  { get { return Get("Script/Dialog_DisableChildMode_Body"); } }
			public static string Dialog_DisableChildMode_Title                 { get { return Get("Script/Dialog_DisableChildMode_Title"); } }
			public static string Dialog_DiscussConfirm_Body                    { get { return Get("Script/Dialog_DiscussConfirm_Body"); } }
			public static string Dialog_DiscussConfirm_Title                   { get { return Get("Script/Dialog_DiscussConfirm_Title"); } }
			/// <summary>
			/// A Body term with no matching Title or Header. Dialog groups are not complete sets,
			/// so a missing partner is not created automatically.
			/// </summary>
			public static string Dialog_DragonPowerInfo_Body                   { get { return Get("Script/Dialog_DragonPowerInfo_Body"); } }
			public static string Dialog_EmailTheDev_Body                       { get { return Get("Script/Dialog_EmailTheDev_Body"); } }
			public static string Dialog_EmailTheDev_Title                      { get { return Get("Script/Dialog_EmailTheDev_Title"); } }
			public static string Dialog_EnableChildMode_Body                   { get { return Get("Script/Dialog_EnableChildMode_Body"); } }
			public static string Dialog_EnableChildMode_Title                  { get { return Get("Script/Dialog_EnableChildMode_Title"); } }
			public static string Dialog_Energy_Full                            { get { return Get("Script/Dialog_Energy_Full"); } }
			/// <summary>
			/// Each level statistic has its own group. FastestTime, HealedLand, HomeScore and
			/// Points each have _None, _Tally and _Title, while DragonPower has _None, _TallyA and
			/// _TallyB and no _Title. Choosing between the None and Tally forms is left to the
			/// caller.
			/// </summary>
			public static string Dialog_LevelInfo_DragonPower_None             { get { return Get("Script/Dialog_LevelInfo_DragonPower_None"); } }
			public static string Dialog_LevelInfo_DragonPower_TallyA           { get { return Get("Script/Dialog_LevelInfo_DragonPower_TallyA"); } }
			public static string Dialog_LevelInfo_DragonPower_TallyB           { get { return Get("Script/Dialog_LevelInfo_DragonPower_TallyB"); } }
			public static string Dialog_LevelInfo_FastestTime_None             { get { return Get("Script/Dialog_LevelInfo_FastestTime_None"); } }
			public static string Dialog_LevelInfo_FastestTime_Tally            { get { return Get("Script/Dialog_LevelInfo_FastestTime_Tally"); } }
			public static string Dialog_LevelInfo_FastestTime_Title            { get { return Get("Script/Dialog_LevelInfo_FastestTime_Title"); } }
			public static string Dialog_LevelInfo_HealedLand_None              { get { return Get("Script/Dialog_LevelInfo_HealedLand_None"); } }
			public static string Dialog_LevelInfo_HealedLand_Tally             { get { return Get("Script/Dialog_LevelInfo_HealedLand_Tally"); } }
			public static string Dialog_LevelInfo_HealedLand_Title             { get { return Get("Script/Dialog_LevelInfo_HealedLand_Title"); } }
			public static string Dialog_LevelInfo_HomeScore_None               { get { return Get("Script/Dialog_LevelInfo_HomeScore_None"); } }
			public static string Dialog_LevelInfo_HomeScore_Tally              { get { return Get("Script/Dialog_LevelInfo_HomeScore_Tally"); } }
			public static string Dialog_LevelInfo_HomeScore_Title              { get { return Get("Script/Dialog_LevelInfo_HomeScore_Title"); } }
			public static string Dialog_LevelInfo_Points_None                  { get { return Get("Script/Dialog_LevelInfo_Points_None"); } }
			public static string Dialog_LevelInfo_Points_Tally                 { get { return Get("Script/Dialog_LevelInfo_Points_Tally"); } }
			public static string Dialog_LevelInfo_Points_Title                 { get { return Get("Script/Dialog_LevelInfo_Points_Title"); } }
			public static string Dialog_LevelLootInfo_Body                     { get { return Get("Script/Dialog_LevelLootInfo_Body"); } }
			public static string Dialog_LevelStarsEarned_Body                  { get { return Get("Script/Dialog_LevelStarsEarned_Body"); } }
			public static string Dialog_LevelStarsEarned_Title                 { get { return Get("Script/Dialog_LevelStarsEarned_Title"); } }
			public static string Dialog_LevelUpdated_Body                      { get { return Get("Script/Dialog_LevelUpdated_Body"); } }
			public static string Dialog_LevelUpdated_Title                     { get { return Get("Script/Dialog_LevelUpdated_Title"); } }
			/// <summary>
			/// Body_Plural and Body_Singular are alternatives picked by the caller, and Progress is
			/// separate. No win count is passed to Get.
			/// </summary>
			public static string Dialog_MultiWinReward_Body_Plural             { get { return Get("Script/Dialog_MultiWinReward_Body_Plural"); } }
			public static string Dialog_MultiWinReward_Body_Singular           { get { return Get("Script/Dialog_MultiWinReward_Body_Singular"); } }
			public static string Dialog_MultiWinReward_Progress                { get { return Get("Script/Dialog_MultiWinReward_Progress"); } }
			public static string Dialog_NoBuilders_Body                        { get { return Get("Script/Dialog_NoBuilders_Body"); } }
			public static string Dialog_NoBuilders_Title                       { get { return Get("Script/Dialog_NoBuilders_Title"); } }
			public static string Dialog_NoEnergy_ShortcutToCamp_Body           { get { return Get("Script/Dialog_NoEnergy_ShortcutToCamp_Body"); } }
			public static string Dialog_NoEnergy_ShortcutToCamp_Header         { get { return Get("Script/Dialog_NoEnergy_ShortcutToCamp_Header"); } }
			/// <summary>
			/// The chalice dialog body is split into BodyA and BodyB under two keys. Reading both
			/// takes two lookups, and joining them happens in the caller.
			/// </summary>
			public static string Dialog_NotEnoughChalices_BodyA                { get { return Get("Script/Dialog_NotEnoughChalices_BodyA"); } }
			public static string Dialog_NotEnoughChalices_BodyB                { get { return Get("Script/Dialog_NotEnoughChalices_BodyB"); } }
			public static string Dialog_NotEnoughChalices_Title                { get { return Get("Script/Dialog_NotEnoughChalices_Title"); } }
			public static string Dialog_NotEnoughGems_Body                     { get { return Get("Script/Dialog_NotEnoughGems_Body"); } }
			public static string Dialog_NotEnoughGems_Title                    { get { return Get("Script/Dialog_NotEnoughGems_Title"); } }
			public static string Dialog_NotEnoughSpace_Body                    { get { return Get("Script/Dialog_NotEnoughSpace_Body"); } }
			public static string Dialog_NotEnoughSpace_Title                   { get { return Get("Script/Dialog_NotEnoughSpace_Title"); } }
			/// <summary>
			/// The PreRate group has four terms, Body, Lots, Meh and Title, each fetched
			/// separately.
			/// </summary>
			public static string Dialog_PreRate_Body                           { get { return Get("Script/Dialog_PreRate_Body"); } }
			public static string Dialog_PreRate_Lots                           { get { return Get("Script/Dialog_PreRate_Lots"); } }
			public static string Dialog_PreRate_Meh                            { get { return Get("Script/Dialog_PreRate_Meh"); } }
			public static string Dialog_PreRate_Title                          { get { return Get("Script/Dialog_PreRate_Title"); } }
			public static string Dialog_ProfaneName_Body                       { get { return Get("Script/Dialog_ProfaneName_Body"); } }
			public static string Dialog_ProfaneName_Header                     { get { return Get("Script/Dialog_ProfaneName_Header"); } }
			/// <summary>
			/// The purchase keys appear as "Dialog_Purcahase_", "Dialog_Purcahse_" and
			/// "Dialog_Purchase_". These are three different key forms, and each property must keep
			/// its own form letter for letter or its lookup will target another term.
			/// </summary>
			public static string Dialog_Purcahase_Cancelled_Title              { get { return Get("Script/Dialog_Purcahase_Cancelled_Title"); } }
			public static string Dialog_Purcahase_Declined_Title               { get { return Get("Script/Dialog_Purcahase_Declined_Title"); } }
			public static string Dialog_Purcahase_NotAvailable_Body            { get { return Get("Script/Dialog_Purcahase_NotAvailable_Body"); } }
			public static string Dialog_Purcahase_NotInitialized_Body          { get { return Get("Script/Dialog_Purcahase_NotInitialized_Body"); } }
			public static string Dialog_Purcahase_Unavailable_Title            { get { return Get("Script/Dialog_Purcahase_Unavailable_Title"); } }
			public static string Dialog_Purcahse_BillingNotReady_Body          { get { return Get("Script/Dialog_Purcahse_BillingNotReady_Body"); } }
			public static string Dialog_Purcahse_Declined_Body                 { get { return Get("Script/Dialog_Purcahse_Declined_Body"); } }
			public static string Dialog_Purcahse_ErrorUnknown_Body             { get { return Get("Script/Dialog_Purcahse_ErrorUnknown_Body"); } }
			public static string Dialog_Purcahse_StillPending_Body             { get { return Get("Script/Dialog_Purcahse_StillPending_Body"); } }
			public static string Dialog_Purcahse_Unavailable_Body              { get { return Get("Script/Dialog_Purcahse_Unavailable_Body"); } }
			public static string Dialog_Purcahse_UserCancelled_Body            { get { return Get("Script/Dialog_Purcahse_UserCancelled_Body"); } }
			/// <summary>
			/// Dialog_Purchase_Error, Fail_Body, Fail_Title and Incomplete_Title are separate keys
			/// from the similarly named groups above. Which failure text is shown is decided
			/// outside this class.
			/// </summary>
			public static string Dialog_Purchase_Error                         { get { return Get("Script/Dialog_Purchase_Error"); } }
			public static string Dialog_Purchase_Fail_Body                     { get { return Get("Script/Dialog_Purchase_Fail_Body"); } }
			public static string Dialog_Purchase_Fail_Title                    { get { return Get("Script/Dialog_Purchase_Fail_Title"); } }
			public static string Dialog_Purchase_Incomplete_Title              { get { return Get("Script/Dialog_Purchase_Incomplete_Title"); } }
			/// <summary>
			/// PurchaseFail_ChildMode is its own Body and Title pair, separate from
			/// Dialog_CannotSpendGemsChild_ above.
			/// </summary>
			public static string Dialog_PurchaseFail_ChildMode_Body            { get { return Get("Script/Dialog_PurchaseFail_ChildMode_Body"); } }
			public static string Dialog_PurchaseFail_ChildMode_Title           { get { return Get("Script/Dialog_PurchaseFail_ChildMode_Title"); } }
			/// <summary>
			/// Restored and RestoreFailed are two Header and Body pairs. This class does not track
			/// a restore result; it returns the text for whichever pair is read.
			/// </summary>
			public static string Dialog_PurchasesRestored_Body                 { get { return Get("Script/Dialog_PurchasesRestored_Body"); } }
			public static string Dialog_PurchasesRestored_Header               { get { return Get("Script/Dialog_PurchasesRestored_Header"); } }
			public static string Dialog_PurchasesRestoreFailed_Body            { get { return Get("Script/Dialog_PurchasesRestoreFailed_Body"); } }
			public static string Dialog_PurchasesRestoreFailed_Header          { get { return Get("Script/Dialog_PurchasesRestoreFailed_Header"); } }
			public static string Dialog_Rate_Success_Body                      { get { return Get("Script/Dialog_Rate_Success_Body"); } }
			public static string Dialog_Rate_Success_Title                     { get { return Get("Script/Dialog_Rate_Success_Title"); } }
			public static string Dialog_RefillChalices_Body                    { get { return Get("Script/Dialog_RefillChalices_Body"); } }
			public static string Dialog_RefillChalices_Title                   { get { return Get("Script/Dialog_RefillChalices_Title"); } }
			/// <summary>
			/// The ResetLevel and ResetTutorial dialog terms return confirmation and result text
			/// only. Nothing is reset by reading these properties.
			/// </summary>
			public static string Dialog_ResetLevel_Body                        { get { return Get("Script/Dialog_ResetLevel_Body"); } }
			public static string Dialog_ResetLevel_Title                       { get { return Get("Script/Dialog_ResetLevel_Title"); } }
			public static string Dialog_ResetTutorial_Body                     { get { return Get("Script/Dialog_ResetTutorial_Body"); } }
			public static string Dialog_ResetTutorialSuccess_Body              { get { return Get("Script/Dialog_ResetTutorialSuccess_Body"); } }
			/// <summary>
			/// RestorePurchases adds a ConfirmButton term to its Body and Header, so the whole
			/// dialog needs three lookups.
			/// </summary>
			public static string Dialog_RestorePurchases_Body                  { get { return Get("Script/Dialog_RestorePurchases_Body"); } }
			public static string Dialog_RestorePurchases_ConfirmButton         { get { return Get("Script/Dialog_RestorePurchases_ConfirmButton"); } }
			public static string Dialog_RestorePurchases_Header                { get { return Get("Script/Dialog_RestorePurchases_Header"); } }
			public static string Dialog_SelectAReward_Body                     { get { return Get("Script/Dialog_SelectAReward_Body"); } }
			public static string Dialog_SelectAReward_Title                    { get { return Get("Script/Dialog_SelectAReward_Title"); } }
			public static string Dialog_SellConfirm_Body                       { get { return Get("Script/Dialog_SellConfirm_Body"); } }
			public static string Dialog_SellConfirm_Title                      { get { return Get("Script/Dialog_SellConfirm_Title"); } }
			public static string Dialog_SendFeedback_Body                      { get { return Get("Script/Dialog_SendFeedback_Body"); } }
			public static string Dialog_SendFeedback_Title                     { get { return Get("Script/Dialog_SendFeedback_Title"); } }
			public static string Dialog_SpeedUpConstruction_Body               { get { return Get("Script/Dialog_SpeedUpConstruction_Body"); } }
			public static string Dialog_SpeedUpConstruction_Title              { get { return Get("Script/Dialog_SpeedUpConstruction_Title"); } }
			public static string Dialog_TrashConfirm_Body                      { get { return Get("Script/Dialog_TrashConfirm_Body"); } }
			public static string Dialog_TrashConfirm_Title                     { get { return Get("Script/Dialog_TrashConfirm_Title"); } }
			/// <summary>
			/// Two store-specific NewVersion terms sit beside the shared Button, Text and Title.
			/// Nothing here checks the running platform, so choosing the store text is up to the
			/// caller.
			/// </summary>
			public static string Dialog_Update_NewVersion_AppleStore           { get { return Get("Script/Dialog_Update_NewVersion_AppleStore"); } }
			public static string Dialog_Update_NewVersion_Button               { get { return Get("Script/Dialog_Update_NewVersion_Button"); } }
			public static string Dialog_Update_NewVersion_GoogleStore          { get { return Get("Script/Dialog_Update_NewVersion_GoogleStore"); } }
			public static string Dialog_Update_NewVersion_Text                 { get { return Get("Script/Dialog_Update_NewVersion_Text"); } }
			public static string Dialog_Update_NewVersion_Title                { get { return Get("Script/Dialog_Update_NewVersion_Title"); } }
			public static string Dialog_WakeAll_Body                           { get { return Get("Script/Dialog_WakeAll_Body"); } }
			public static string Dialog_WakeAll_Title                          { get { return Get("Script/Dialog_WakeAll_Title"); } }
			public static string Dialog_WatchAdConfirm_Body                    { get { return Get("Script/Dialog_WatchAdConfirm_Body"); } }
			public static string Dialog_WatchAdConfirm_Title                   { get { return Get("Script/Dialog_WatchAdConfirm_Title"); } }
			/// <summary>
			/// The key starts "DialogCannotSellLast" with no underscore after "Dialog". It differs
			/// from CannotSell and Dialog_SellConfirm_ above and must stay in this form.
			/// </summary>
			public static string DialogCannotSellLast_Body                     { get { return Get("Script/DialogCannotSellLast_Body"); } }
			public static string DialogCannotSellLast_Title                    { get { return Get("Script/DialogCannotSellLast_Title"); } }
			public static string Discovery_YouDiscovered                       { get { return Get("Script/Discovery_YouDiscovered"); } }
			public static string DoubleDialog_Header                           { get { return Get("Script/DoubleDialog_Header"); } }
			public static string DoubleDialog_SubHeader                        { get { return Get("Script/DoubleDialog_SubHeader"); } }
			public static string DoubleDialog_Warning                          { get { return Get("Script/DoubleDialog_Warning"); } }
			/// <summary>
			/// ActionsLeft has Counted and Unlimited forms. No action count is passed, so any
			/// number in the Counted text is inserted by the caller.
			/// </summary>
			public static string Dragon_ActionsLeft_Counted                    { get { return Get("Script/Dragon_ActionsLeft_Counted"); } }
			public static string Dragon_ActionsLeft_Unlimited                  { get { return Get("Script/Dragon_ActionsLeft_Unlimited"); } }
			public static string Dragon_CannotPutDownObject                    { get { return Get("Script/Dragon_CannotPutDownObject"); } }
			public static string Dragon_IsBusy                                 { get { return Get("Script/Dragon_IsBusy"); } }
			public static string DragonPower                                   { get { return Get("Script/DragonPower"); } }
			/// <summary>
			/// Easter_Event_Name and its Gacha_Reward_Item are plain keys. Nothing here checks
			/// dates or whether an event is active.
			/// </summary>
			public static string Easter_Event_Gacha_Reward_Item                { get { return Get("Script/Easter_Event_Gacha_Reward_Item"); } }
			public static string Easter_Event_Name                             { get { return Get("Script/Easter_Event_Name"); } }
			public static string Egg                                           { get { return Get("Script/Egg"); } }
			public static string Eggs                                          { get { return Get("Script/Eggs"); } }
			/// <summary>
			/// Three side-button states, Before, During and Offline, each with its own key. This
			/// class does not know the event state; the caller reads the property that matches.
			/// </summary>
			public static string Event_Camp_Side_Button_Before                 { get { return Get("Script/Event_Camp_Side_Button_Before"); } }
			public static string Event_Camp_Side_Button_During                 { get { return Get("Script/Event_Camp_Side_Button_During"); } }
			public static string Event_Camp_Side_Button_Offline                { get { return Get("Script/Event_Camp_Side_Button_Offline"); } }
			public static string Event_Confirmation_Popup_Desc                 { get { return Get("Script/Event_Confirmation_Popup_Desc"); } }
			public static string Event_Event_Over_Popup_Desc                   { get { return Get("Script/Event_Event_Over_Popup_Desc"); } }
			public static string Event_First_Entry_Desc                        { get { return Get("Script/Event_First_Entry_Desc"); } }
			/// <summary>
			/// Big, Medium and Small each have a Title and a Vault_Desc. Free_In and Free_Label are
			/// separate, and none is built from another.
			/// </summary>
			public static string Event_Gacha_Big_Title                         { get { return Get("Script/Event_Gacha_Big_Title"); } }
			public static string Event_Gacha_Big_Vault_Desc                    { get { return Get("Script/Event_Gacha_Big_Vault_Desc"); } }
			public static string Event_Gacha_Free_In                           { get { return Get("Script/Event_Gacha_Free_In"); } }
			public static string Event_Gacha_Free_Label                        { get { return Get("Script/Event_Gacha_Free_Label"); } }
			public static string Event_Gacha_Medium_Title                      { get { return Get("Script/Event_Gacha_Medium_Title"); } }
			public static string Event_Gacha_Medium_Vault_Desc                 { get { return Get("Script/Event_Gacha_Medium_Vault_Desc"); } }
			public static string Event_Gacha_Small_Title                       { get { return Get("Script/Event_Gacha_Small_Title"); } }
			public static string Event_Gacha_Small_Vault_Desc                  { get { return Get("Script/Event_Gacha_Small_Vault_Desc"); } }
			public static string Event_Offline_Popup_Desc                      { get { return Get("Script/Event_Offline_Popup_Desc"); } }
			public static string Event_Pre_Event_Popup_Desc                    { get { return Get("Script/Event_Pre_Event_Popup_Desc"); } }
			public static string Event_Reward_Description                      { get { return Get("Script/Event_Reward_Description"); } }
			public static string Event_Reward_Title                            { get { return Get("Script/Event_Reward_Title"); } }
			public static string Event_Time_Limited_Offer_Title                { get { return Get("Script/Event_Time_Limited_Offer_Title"); } }
			public static string Event_Title                                   { get { return Get("Script/Event_Title"); } }
			public static string Expired                                       { get { return Get("Script/Expired"); } }
			/// <summary>
			/// The month-named event properties follow the same Gacha_Reward_Item and Name pattern
			/// as the other events, each with fixed keys.
			/// </summary>
			public static string February_Event_Gacha_Reward_Item              { get { return Get("Script/February_Event_Gacha_Reward_Item"); } }
			public static string February_Event_Name                           { get { return Get("Script/February_Event_Name"); } }
			public static string Flag_UseBoost                                 { get { return Get("Script/Flag_UseBoost"); } }
			public static string FloatingText_BuildSite                        { get { return Get("Script/FloatingText_BuildSite"); } }
			public static string Fog_TapToClear                                { get { return Get("Script/Fog_TapToClear"); } }
			public static string FreeExclamation                               { get { return Get("Script/FreeExclamation"); } }
			public static string Friend_Email_Body                             { get { return Get("Script/Friend_Email_Body"); } }
			public static string Friend_List_Refresh                           { get { return Get("Script/Friend_List_Refresh"); } }
			public static string Friend_Player_Tag                             { get { return Get("Script/Friend_Player_Tag"); } }
			public static string Friend_Social_Dragon_Obtained                 { get { return Get("Script/Friend_Social_Dragon_Obtained"); } }
			/// <summary>
			/// GameLevel_Plural and GameLevel_Singular are picked by the caller. Get receives no
			/// count that could select between them.
			/// </summary>
			public static string GameLevel_Plural                              { get { return Get("Script/GameLevel_Plural"); } }
			public static string GameLevel_Singular                            { get { return Get("Script/GameLevel_Singular"); } }
			public static string Get_Your_Reward                               { get { return Get("Script/Get_Your_Reward"); } }
			public static string GetTime_GetMoreBody                           { get { return Get("Script/GetTime_GetMoreBody"); } }
			public static string GetTime_HowMuch                               { get { return Get("Script/GetTime_HowMuch"); } }
			/// <summary>
			/// The GetTime_HowMuch variants, JustMinute, JustMinutes and MinutesSeconds, are
			/// separate terms. Choosing among them for a given duration happens outside this class,
			/// and no time value is formatted here.
			/// </summary>
			public static string GetTime_HowMuch_JustMinute                    { get { return Get("Script/GetTime_HowMuch_JustMinute"); } }
			public static string GetTime_HowMuch_JustMinutes                   { get { return Get("Script/GetTime_HowMuch_JustMinutes"); } }
			public static string GetTime_HowMuch_MinutesSeconds                { get { return Get("Script/GetTime_HowMuch_MinutesSeconds"); } }
			public static string Goal_ActionTitle                              { get { return Get("Script/Goal_ActionTitle"); } }
			public static string Goal_CreationTitle                            { get { return Get("Script/Goal_CreationTitle"); } }
			public static string Goal_DoesNotWork                              { get { return Get("Script/Goal_DoesNotWork"); } }
			public static string Goal_FlourishTitle                            { get { return Get("Script/Goal_FlourishTitle"); } }
			public static string Goal_QuestTitle                               { get { return Get("Script/Goal_QuestTitle"); } }
			/// <summary>
			/// Golden_Chest is another key in the chest family. Like Bronze_Chest and Silver_Chest,
			/// it is an independent lookup.
			/// </summary>
			public static string Golden_Chest                                  { get { return Get("Script/Golden_Chest"); } }
			public static string Halloween_Event_Gacha_Title                   { get { return Get("Script/Halloween_Event_Gacha_Title"); } }
			public static string Halloween_Event_Name                          { get { return Get("Script/Halloween_Event_Name"); } }
			public static string HealingLandLabel                              { get { return Get("Script/HealingLandLabel"); } }
			public static string HeroItem                                      { get { return Get("Script/HeroItem"); } }
			/// <summary>
			/// The Info_ terms are short messages fetched one at a time. No object or dragon name
			/// is inserted; only the key reaches Get.
			/// </summary>
			public static string Info_BonusEnergy                              { get { return Get("Script/Info_BonusEnergy"); } }
			public static string Info_NeedMoreSpace                            { get { return Get("Script/Info_NeedMoreSpace"); } }
			public static string Info_NoDragonsAvailable                       { get { return Get("Script/Info_NoDragonsAvailable"); } }
			public static string Info_NotEnoughSpace                           { get { return Get("Script/Info_NotEnoughSpace"); } }
			public static string Info_ObjectDiscovered                         { get { return Get("Script/Info_ObjectDiscovered"); } }
			public static string Info_ReturningToCamp                          { get { return Get("Script/Info_ReturningToCamp"); } }
			public static string Info_TooTired                                 { get { return Get("Script/Info_TooTired"); } }
			public static string January_Event_Gacha_Reward_Item               { get { return Get("Script/January_Event_Gacha_Reward_Item"); } }
			public static string January_Event_Name                            { get { return Get("Script/January_Event_Name"); } }
			/// <summary>
			/// KeepOff and KeepOn are separate keys, as are TurnOff and TurnOn further down.
			/// Picking by a boolean is done by the caller.
			/// </summary>
			public static string KeepOff                                       { get { return Get("Script/KeepOff"); } }
			public static string KeepOn                                        { get { return Get("Script/KeepOn"); } }
			public static string Label_Metrics                                 { get { return Get("Script/Label_Metrics"); } }
			public static string Label_PurchaseBonus                           { get { return Get("Script/Label_PurchaseBonus"); } }
			public static string Level_Continue                                { get { return Get("Script/Level_Continue"); } }
			public static string Level_InProgressLabel                         { get { return Get("Script/Level_InProgressLabel"); } }
			/// <summary>
			/// The extra space before the brace is only layout. The key is
			/// "Script/Level_MultiWinRewardGotten_Body", like its _Title partner on the next line.
			/// </summary>
			public static string Level_MultiWinRewardGotten_Body                { get { return Get("Script/Level_MultiWinRewardGotten_Body"); } }
			public static string Level_MultiWinRewardGotten_Title              { get { return Get("Script/Level_MultiWinRewardGotten_Title"); } }
			/// <summary>
			/// The key is "Script/Level_OrbRewardsLable", exactly as written. Matching is letter
			/// for letter, so this literal must stay as is for the existing term to be found.
			/// </summary>
			public static string Level_OrbRewardsLable                         { get { return Get("Script/Level_OrbRewardsLable"); } }
			public static string Level_Play                                    { get { return Get("Script/Level_Play"); } }
			public static string Level_PlayAgain                               { get { return Get("Script/Level_PlayAgain"); } }
			public static string Level_Wins                                    { get { return Get("Script/Level_Wins"); } }
			public static string LifeLabel                                     { get { return Get("Script/LifeLabel"); } }
			/// <summary>
			/// The three Load_ terms are status texts returned by lookup. Reading them starts no
			/// loading.
			/// </summary>
			public static string Load_EnteringCamp                             { get { return Get("Script/Load_EnteringCamp"); } }
			public static string Load_EnteringLevel                            { get { return Get("Script/Load_EnteringLevel"); } }
			public static string Load_FlyingToWorldMap                         { get { return Get("Script/Load_FlyingToWorldMap"); } }
			/// <summary>
			/// Current_Day, Day, Today_Bonus and Tomorrow are four separate keys. No day number is
			/// inserted here.
			/// </summary>
			public static string Login_Bonus_Current_Day                       { get { return Get("Script/Login_Bonus_Current_Day"); } }
			public static string Login_Bonus_Day                               { get { return Get("Script/Login_Bonus_Day"); } }
			public static string Login_Bonus_Today_Bonus                       { get { return Get("Script/Login_Bonus_Today_Bonus"); } }
			public static string Login_Bonus_Tomorrow                          { get { return Get("Script/Login_Bonus_Tomorrow"); } }
			/// <summary>
			/// The Mastery_Popup_ terms are independent lookups, and Mastery_StarTally_Possible is
			/// separate from Dialog_CampStarTally_Body.
			/// </summary>
			public static string Mastery_Popup_Sleeping_Time_Increase          { get { return Get("Script/Mastery_Popup_Sleeping_Time_Increase"); } }
			public static string Mastery_Popup_Stamina                         { get { return Get("Script/Mastery_Popup_Stamina"); } }
			public static string Mastery_Popup_Title                           { get { return Get("Script/Mastery_Popup_Title"); } }
			public static string Mastery_Popup_Title_LevelUp                   { get { return Get("Script/Mastery_Popup_Title_LevelUp"); } }
			public static string Mastery_StarTally_Possible                    { get { return Get("Script/Mastery_StarTally_Possible"); } }
			/// <summary>
			/// Singular and plural are told apart only by the trailing "s" in MenuItem_BonusItem
			/// and MenuItem_BonusItems, with no _Singular or _Plural suffix. Both are plain keys,
			/// and the caller picks one.
			/// </summary>
			public static string MenuItem_BonusItem                            { get { return Get("Script/MenuItem_BonusItem"); } }
			public static string MenuItem_BonusItems                           { get { return Get("Script/MenuItem_BonusItems"); } }
			/// <summary>
			/// MergeN returns the term text only. No count reaches Get, so any number the text
			/// refers to is supplied by the caller.
			/// </summary>
			public static string MergeN                                        { get { return Get("Script/MergeN"); } }
			public static string MonsterHouse_Generic                          { get { return Get("Script/MonsterHouse_Generic"); } }
			public static string Moon_Event_Gacha_Item                         { get { return Get("Script/Moon_Event_Gacha_Item"); } }
			public static string Moon_Event_Gacha_Reward_Item                  { get { return Get("Script/Moon_Event_Gacha_Reward_Item"); } }
			public static string Moon_Event_Gacha_Title                        { get { return Get("Script/Moon_Event_Gacha_Title"); } }
			public static string Moon_Event_Name                               { get { return Get("Script/Moon_Event_Name"); } }
			public static string NewExclamation                                { get { return Get("Script/NewExclamation"); } }
			public static string NoDragonsToSummon                             { get { return Get("Script/NoDragonsToSummon"); } }
			/// <summary>
			/// The Notifications_ terms return text only. Scheduling and permission requests are
			/// not done in this class.
			/// </summary>
			public static string Notifications_1Day_NoPlay                     { get { return Get("Script/Notifications_1Day_NoPlay"); } }
			public static string Notifications_7Days_NoPlay                    { get { return Get("Script/Notifications_7Days_NoPlay"); } }
			public static string Notifications_Ask_Confirmed_Body              { get { return Get("Script/Notifications_Ask_Confirmed_Body"); } }
			public static string Notifications_Ask_Confirmed_Header            { get { return Get("Script/Notifications_Ask_Confirmed_Header"); } }
			public static string Notifications_Ask_Denied_Body                 { get { return Get("Script/Notifications_Ask_Denied_Body"); } }
			public static string Notifications_Ask_Denied_Header               { get { return Get("Script/Notifications_Ask_Denied_Header"); } }
			/// <summary>
			/// The permission prompt body is split into Body_1 and Body_2 under two keys. The
			/// Header and the Yes and No button labels are three more lookups.
			/// </summary>
			public static string Notifications_AskPermission_Body_1            { get { return Get("Script/Notifications_AskPermission_Body_1"); } }
			public static string Notifications_AskPermission_Body_2            { get { return Get("Script/Notifications_AskPermission_Body_2"); } }
			public static string Notifications_AskPermission_ButtonNo          { get { return Get("Script/Notifications_AskPermission_ButtonNo"); } }
			public static string Notifications_AskPermission_ButtonYes         { get { return Get("Script/Notifications_AskPermission_ButtonYes"); } }
			public static string Notifications_AskPermission_Header            { get { return Get("Script/Notifications_AskPermission_Header"); } }
			public static string Notifications_Dragons_Awake                   { get { return Get("Script/Notifications_Dragons_Awake"); } }
			public static string Notifications_Energy_Full                     { get { return Get("Script/Notifications_Energy_Full"); } }
			/// <summary>
			/// Ten digit terms, Number_0 to Number_9. No method here maps an integer to its
			/// property, so code that needs Number_7 for the value 7 must name the property or
			/// build "Script/Number_7" and call Get.
			/// </summary>
			public static string Number_0                                      { get { return Get("Script/Number_0"); } }
			public static string Number_1                                      { get { return Get("Script/Number_1"); } }
			public static string Number_2                                      { get { return Get("Script/Number_2"); } }
			public static string Number_3                                      { get { return Get("Script/Number_3"); } }
			public static string Number_4                                      { get { return Get("Script/Number_4"); } }
			public static string Number_5                                      { get { return Get("Script/Number_5"); } }
			public static string Number_6                                      { get { return Get("Script/Number_6"); } }
			public static string Number_7                                      { get { return Get("Script/Number_7"); } }
			public static string Number_8                                      { get { return Get("Script/Number_8"); } }
			public static string Number_9                                      { get { return Get("Script/Number_9"); } }
			/// <summary>
			/// ObjectLevelLabel, _WithNumber and _WithNumber_Short are three keys. Despite
			/// "WithNumber" in the name, no number is passed to Get, so the caller fills it in.
			/// </summary>
			public static string ObjectLevelLabel                              { get { return Get("Script/ObjectLevelLabel"); } }
			public static string ObjectLevelLabel_WithNumber                   { get { return Get("Script/ObjectLevelLabel_WithNumber"); } }
			public static string ObjectLevelLabel_WithNumber_Short             { get { return Get("Script/ObjectLevelLabel_WithNumber_Short"); } }
			/// <summary>
			/// Off, OffCaps and OffLower, and the three On forms after them, are separate terms.
			/// The letter case of the result comes from each stored translation, not from any case
			/// conversion here.
			/// </summary>
			public static string Off                                           { get { return Get("Script/Off"); } }
			public static string OffCaps                                       { get { return Get("Script/OffCaps"); } }
			public static string OffLower                                      { get { return Get("Script/OffLower"); } }
			public static string On                                            { get { return Get("Script/On"); } }
			public static string OnCaps                                        { get { return Get("Script/OnCaps"); } }
			public static string OnLower                                       { get { return Get("Script/OnLower"); } }
			public static string Paused                                        { get { return Get("Script/Paused"); } }
			/// <summary>
			/// The two Platform_ terms are ordinary lookups. Nothing in this class checks which
			/// platform or service is in use.
			/// </summary>
			public static string Platform_Facebook                             { get { return Get("Script/Platform_Facebook"); } }
			public static string Platform_GameCenter                           { get { return Get("Script/Platform_GameCenter"); } }
			public static string Premium_Spinner                               { get { return Get("Script/Premium_Spinner"); } }
			public static string PremiumFog_UnlockNow                          { get { return Get("Script/PremiumFog_UnlockNow"); } }
			public static string PremiumLand_Description                       { get { return Get("Script/PremiumLand_Description"); } }
			public static string PremiumLand_Description_Locked                { get { return Get("Script/PremiumLand_Description_Locked"); } }
			/// <summary>
			/// ProgressionDupe_TimerLabel returns label text only. No timer value is formatted
			/// here.
			/// </summary>
			public static string ProgressionDupe_TimerLabel                    { get { return Get("Script/ProgressionDupe_TimerLabel"); } }
			/// <summary>
			/// Six rarity levels and two labels, Rarity_Dragon_Label and Rarity_Label, are listed
			/// by name with the labels between the levels, so position here means nothing. Mapping
			/// a rarity value to its property happens outside.
			/// </summary>
			public static string Rarity_Common                                 { get { return Get("Script/Rarity_Common"); } }
			public static string Rarity_Dragon_Label                           { get { return Get("Script/Rarity_Dragon_Label"); } }
			public static string Rarity_Epic                                   { get { return Get("Script/Rarity_Epic"); } }
			public static string Rarity_Label                                  { get { return Get("Script/Rarity_Label"); } }
			public static string Rarity_Legendary                              { get { return Get("Script/Rarity_Legendary"); } }
			public static string Rarity_Mythical                               { get { return Get("Script/Rarity_Mythical"); } }
			public static string Rarity_Rare                                   { get { return Get("Script/Rarity_Rare"); } }
			public static string Rarity_Uncommon                               { get { return Get("Script/Rarity_Uncommon"); } }
			/// <summary>
			/// RetrieveCloudSave has Header, Body and ConfirmButton, plus a Confirmed Header and
			/// Body pair. That makes five keys, each read on its own.
			/// </summary>
			public static string RetrieveCloudSave_Body                        { get { return Get("Script/RetrieveCloudSave_Body"); } }
			public static string RetrieveCloudSave_ConfirmButton               { get { return Get("Script/RetrieveCloudSave_ConfirmButton"); } }
			public static string RetrieveCloudSave_Confirmed_Body              { get { return Get("Script/RetrieveCloudSave_Confirmed_Body"); } }
			public static string RetrieveCloudSave_Confirmed_Header            { get { return Get("Script/RetrieveCloudSave_Confirmed_Header"); } }
			public static string RetrieveCloudSave_Header                      { get { return Get("Script/RetrieveCloudSave_Header"); } }
			/// <summary>
			/// Rewarded_Ask_Confirm_Button is shared in name only. Each Rewarded_ property still
			/// makes its own lookup, and nothing here shows an ad or grants a reward.
			/// </summary>
			public static string Rewarded_Ask_Confirm_Button                   { get { return Get("Script/Rewarded_Ask_Confirm_Button"); } }
			public static string Rewarded_Chalice_Ask_Description              { get { return Get("Script/Rewarded_Chalice_Ask_Description"); } }
			public static string Rewarded_Chalice_Ask_Title                    { get { return Get("Script/Rewarded_Chalice_Ask_Title"); } }
			public static string Rewarded_Chalice_Reward_Description           { get { return Get("Script/Rewarded_Chalice_Reward_Description"); } }
			public static string Rewarded_Chalice_Reward_Title                 { get { return Get("Script/Rewarded_Chalice_Reward_Title"); } }
			public static string Rewarded_Dragon_Sleep_Ask_Description         { get { return Get("Script/Rewarded_Dragon_Sleep_Ask_Description"); } }
			public static string Rewarded_Dragon_Sleep_Ask_Title               { get { return Get("Script/Rewarded_Dragon_Sleep_Ask_Title"); } }
			/// <summary>
			/// The "N" in the name refers to a count that Get never receives. The caller inserts
			/// the number of dragons into or around the returned text.
			/// </summary>
			public static string Rewarded_Woke_Up_N_Dragons                    { get { return Get("Script/Rewarded_Woke_Up_N_Dragons"); } }
			/// <summary>
			/// Rewards_Elite and Rewards_Exalted are two plain keys with no link to the Rarity_
			/// terms above.
			/// </summary>
			public static string Rewards_Elite                                 { get { return Get("Script/Rewards_Elite"); } }
			public static string Rewards_Exalted                               { get { return Get("Script/Rewards_Exalted"); } }
			public static string Selection_Nothing                             { get { return Get("Script/Selection_Nothing"); } }
			/// <summary>
			/// Setting_Data_NowOff and NowOn are each split into Part1 and Part2. Showing one full
			/// message takes two reads, and the caller joins the parts.
			/// </summary>
			public static string Setting_Changed                               { get { return Get("Script/Setting_Changed"); } }
			public static string Setting_Data_NowOff_Part1                     { get { return Get("Script/Setting_Data_NowOff_Part1"); } }
			public static string Setting_Data_NowOff_Part2                     { get { return Get("Script/Setting_Data_NowOff_Part2"); } }
			public static string Setting_Data_NowOn_Part1                      { get { return Get("Script/Setting_Data_NowOn_Part1"); } }
			public static string Setting_Data_NowOn_Part2                      { get { return Get("Script/Setting_Data_NowOn_Part2"); } }
			public static string Setting_DataBody                              { get { return Get("Script/Setting_DataBody"); } }
			public static string Setting_Facebook_Benefit                      { get { return Get("Script/Setting_Facebook_Benefit"); } }
			public static string Setting_YourCurrent                           { get { return Get("Script/Setting_YourCurrent"); } }
			/// <summary>
			/// Silver_Chest is the third chest key, and like the others it is looked up through the
			/// default Get.
			/// </summary>
			public static string Silver_Chest                                  { get { return Get("Script/Silver_Chest"); } }
			public static string Sizzle_Limited                                { get { return Get("Script/Sizzle_Limited"); } }
			public static string Sizzle_Special                                { get { return Get("Script/Sizzle_Special"); } }
			/// <summary>
			/// Sleeping and the Sleeping_Time_ family are separate keys. The numbered Desc1 to
			/// Desc3 and SmallTitle1 each carry their digit inside the key.
			/// </summary>
			public static string Sleeping                                      { get { return Get("Script/Sleeping"); } }
			public static string Sleeping_Time_CTA                             { get { return Get("Script/Sleeping_Time_CTA"); } }
			public static string Sleeping_Time_CTA2                            { get { return Get("Script/Sleeping_Time_CTA2"); } }
			public static string Sleeping_Time_HomeInfo                        { get { return Get("Script/Sleeping_Time_HomeInfo"); } }
			public static string Sleeping_Time_Popup_Desc1                     { get { return Get("Script/Sleeping_Time_Popup_Desc1"); } }
			public static string Sleeping_Time_Popup_Desc2                     { get { return Get("Script/Sleeping_Time_Popup_Desc2"); } }
			public static string Sleeping_Time_Popup_Desc3                     { get { return Get("Script/Sleeping_Time_Popup_Desc3"); } }
			public static string Sleeping_Time_Popup_MainTitle                 { get { return Get("Script/Sleeping_Time_Popup_MainTitle"); } }
			public static string Sleeping_Time_Popup_SmallTitle1               { get { return Get("Script/Sleeping_Time_Popup_SmallTitle1"); } }
			/// <summary>
			/// No quantity is passed with this key, so the remaining amount is supplied by the
			/// caller and is not inserted here.
			/// </summary>
			public static string Smart_Timed_Shop_Quantity_Left                { get { return Get("Script/Smart_Timed_Shop_Quantity_Left"); } }
			/// <summary>
			/// StarterPack_Description, Header2 and TimeLeft call Get like the rest of the list.
			/// </summary>
			public static string StarterPack_Description                       { get { return Get("Script/StarterPack_Description"); } }
			public static string StarterPack_Header2                           { get { return Get("Script/StarterPack_Header2"); } }
			public static string StarterPack_TimeLeft                          { get { return Get("Script/StarterPack_TimeLeft"); } }
			/// <summary>
			/// Returns a fixed string literal and never calls Get, unlike the other StarterPack_
			/// properties around it. This title stays the same whatever language is active and
			/// whatever IsRight2Left holds. Changing it means editing the literal here.
			/// </summary>
			public static string StarterPack_Title                             { get { return "幸运大宝箱"; } }
			/// <summary>
			/// StoneStorage, Storage_CoinsFull and Storage_StoneFull are three independent keys.
			/// Their values do not depend on any storage amount.
			/// </summary>
			public static string StoneStorage                                  { get { return Get("Script/StoneStorage"); } }
			public static string Storage_CoinsFull                             { get { return Get("Script/Storage_CoinsFull"); } }
			public static string Storage_StoneFull                             { get { return Get("Script/Storage_StoneFull"); } }
			/// <summary>
			/// Stuck_Header and Stuck_SubHeader are a pair read one at a time.
			/// </summary>
			public static string Stuck_Header                                  { get { return Get("Script/Stuck_Header"); } }
			public static string Stuck_SubHeader                               { get { return Get("Script/Stuck_SubHeader"); } }
			public static string SuccessExclamation                            { get { return Get("Script/SuccessExclamation"); } }
			public static string SummonedFromCamp                              { get { return Get("Script/SummonedFromCamp"); } }
			/// <summary>
			/// The TapTo terms are prompt texts. Reading them changes nothing in the game.
			/// </summary>
			public static string TapToSetName                                  { get { return Get("Script/TapToSetName"); } }
			public static string TapToUnlock                                   { get { return Get("Script/TapToUnlock"); } }
			/// <summary>
			/// The Thanksgiving offer terms are many separate keys with long shared prefixes.
			/// Disclaimer1 and Disclaimer2 differ from Offer2_Disclaimer, and each is fetched only
			/// by its own property.
			/// </summary>
			public static string Thanksgiving_End_of_Event_Offer_Disclaimer1   { get { return Get("Script/Thanksgiving_End_of_Event_Offer_Disclaimer1"); } }
			public static string Thanksgiving_End_of_Event_Offer_Disclaimer2   { get { return Get("Script/Thanksgiving_End_of_Event_Offer_Disclaimer2"); } }
			public static string Thanksgiving_End_of_Event_Offer1              { get { return Get("Script/Thanksgiving_End_of_Event_Offer1"); } }
			public static string Thanksgiving_End_of_Event_Offer2_Collect      { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_Collect"); } }
			public static string Thanksgiving_End_of_Event_Offer2_Confirm_Exit { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_Confirm_Exit"); } }
			public static string Thanksgiving_End_of_Event_Offer2_CTA          { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_CTA"); } }
			public static string Thanksgiving_End_of_Event_Offer2_Desc         { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_Desc"); } }
			public static string Thanksgiving_End_of_Event_Offer2_Disclaimer   { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_Disclaimer"); } }
			public static string Thanksgiving_End_of_Event_Offer2_Special_Offer { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_Special_Offer"); } }
			public static string Thanksgiving_End_of_Event_Offer2_Title        { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_Title"); } }
			public static string Thanksgiving_End_of_Event_Offer2_Unlucky      { get { return Get("Script/Thanksgiving_End_of_Event_Offer2_Unlucky"); } }
			public static string Thanksgiving_End_of_Event_Title               { get { return Get("Script/Thanksgiving_End_of_Event_Title"); } }
			public static string Thanksgiving_Event_Gacha_Reward_Item          { get { return Get("Script/Thanksgiving_Event_Gacha_Reward_Item"); } }
			public static string Thanksgiving_Event_Gacha_Title                { get { return Get("Script/Thanksgiving_Event_Gacha_Title"); } }
			public static string Thanksgiving_Event_Name                       { get { return Get("Script/Thanksgiving_Event_Name"); } }
			/// <summary>
			/// Notification1 to Notification4 carry their number inside the key. No indexed access
			/// exists here, so picking one by number needs the property name or a key built by the
			/// caller.
			/// </summary>
			public static string Thanksgiving_Event_Notification1              { get { return Get("Script/Thanksgiving_Event_Notification1"); } }
			public static string Thanksgiving_Event_Notification2              { get { return Get("Script/Thanksgiving_Event_Notification2"); } }
			public static string Thanksgiving_Event_Notification3              { get { return Get("Script/Thanksgiving_Event_Notification3"); } }
			public static string Thanksgiving_Event_Notification4              { get { return Get("Script/Thanksgiving_Event_Notification4"); } }
			public static string Thanksgiving_Event_Pre_Event_Popup_Desc       { get { return Get("Script/Thanksgiving_Event_Pre_Event_Popup_Desc"); } }
			/// <summary>
			/// The key is "Script/Time Limit" with a space, which an identifier cannot hold, so the
			/// property uses an underscore. Changing the literal to "Script/Time_Limit" would fetch
			/// a different term.
			/// </summary>
			public static string Time_Limit                                    { get { return Get("Script/Time Limit"); } }
			/// <summary>
			/// The three Time_Abbreviation_ units are separate terms. Building a compact duration
			/// from them, such as hours then minutes, is done by the caller.
			/// </summary>
			public static string Time_Abbreviation_Hours                       { get { return Get("Script/Time_Abbreviation_Hours"); } }
			public static string Time_Abbreviation_Minutes                     { get { return Get("Script/Time_Abbreviation_Minutes"); } }
			public static string Time_Abbreviation_Seconds                     { get { return Get("Script/Time_Abbreviation_Seconds"); } }
			/// <summary>
			/// Day, Hour, Minute and Second each have a base and a _Plural term. Hour, Minute and
			/// Second also have a _Unit form, and Day has none. This class makes no choice among
			/// them.
			/// </summary>
			public static string Time_Day                                      { get { return Get("Script/Time_Day"); } }
			public static string Time_Day_Plural                               { get { return Get("Script/Time_Day_Plural"); } }
			public static string Time_Hour                                     { get { return Get("Script/Time_Hour"); } }
			public static string Time_Hour_Plural                              { get { return Get("Script/Time_Hour_Plural"); } }
			public static string Time_Hour_Unit                                { get { return Get("Script/Time_Hour_Unit"); } }
			public static string Time_Minute                                   { get { return Get("Script/Time_Minute"); } }
			public static string Time_Minute_Plural                            { get { return Get("Script/Time_Minute_Plural"); } }
			public static string Time_Minute_Unit                              { get { return Get("Script/Time_Minute_Unit"); } }
			public static string Time_Second                                   { get { return Get("Script/Time_Second"); } }
			public static string Time_Second_Plural                            { get { return Get("Script/Time_Second_Plural"); } }
			public static string Time_Second_Unit                              { get { return Get("Script/Time_Second_Unit"); } }
			/// <summary>
			/// TimeIsUp and TotalDragonPower are plain labels. No timer is checked and no power
			/// total is summed here.
			/// </summary>
			public static string TimeIsUp                                      { get { return Get("Script/TimeIsUp"); } }
			public static string TotalDragonPower                              { get { return Get("Script/TotalDragonPower"); } }
			/// <summary>
			/// ToUnlockCamp returns text only. No unlock requirement is evaluated here.
			/// </summary>
			public static string ToUnlockCamp                                  { get { return Get("Script/ToUnlockCamp"); } }
			public static string TurnOff                                       { get { return Get("Script/TurnOff"); } }
			public static string TurnOn                                        { get { return Get("Script/TurnOn"); } }
			/// <summary>
			/// The two social dialog terms, Body and Button, are plain lookups. Nothing here
			/// contacts any outside service.
			/// </summary>
			public static string Twitter_Dialog_Body                           { get { return Get("Script/Twitter_Dialog_Body"); } }
			public static string Twitter_Dialog_Button                         { get { return Get("Script/Twitter_Dialog_Button"); } }
			/// <summary>
			/// UnlockAsk and UpdateNotes_Header are single terms with no partner Body or Title.
			/// </summary>
			public static string UnlockAsk                                     { get { return Get("Script/UnlockAsk"); } }
			public static string UpdateNotes_Header                            { get { return Get("Script/UpdateNotes_Header"); } }
			/// <summary>
			/// Victory, the Victory_Chest_ terms and YouGot and YouWon at the end all follow the
			/// same default lookup with the right-to-left flag taken from IsRight2Left.
			/// </summary>
			public static string Victory                                       { get { return Get("Script/Victory"); } }
			/// <summary>
			/// Misc_1 to Misc_5 carry their number inside the key. Choosing among them is left to
			/// the caller, because this class offers no random or indexed access.
			/// </summary>
			public static string Victory_Chest_Misc_1                          { get { return Get("Script/Victory_Chest_Misc_1"); } }
			public static string Victory_Chest_Misc_2                          { get { return Get("Script/Victory_Chest_Misc_2"); } }
			public static string Victory_Chest_Misc_3                          { get { return Get("Script/Victory_Chest_Misc_3"); } }
			public static string Victory_Chest_Misc_4                          { get { return Get("Script/Victory_Chest_Misc_4"); } }
			public static string Victory_Chest_Misc_5                          { get { return Get("Script/Victory_Chest_Misc_5"); } }
			public static string Victory_Chest_New                             { get { return Get("Script/Victory_Chest_New"); } }
			/// <summary>
			/// The key ends in '!', "Script/Victory_Chest_Ready!", which an identifier cannot hold,
			/// so the property name ends in an underscore instead. The lookup uses the '!' form.
			/// </summary>
			public static string Victory_Chest_Ready_                          { get { return Get("Script/Victory_Chest_Ready!"); } }
			/// <summary>
			/// The last two properties follow the same pattern as the rest. A new term is added as
			/// another getter returning Get("Script/" + its exact term name), written as one string
			/// literal.
			/// </summary>
			public static string YouGot                                        { get { return Get("Script/YouGot"); } }
			public static string YouWon                                        { get { return Get("Script/YouWon"); } }
		}
	}
}

/*
 * Holds the member app's user-facing text as a tree of plain settable properties. The root class
 * extends the platform Localization type with strings shared across screens, then adds one object
 * per popup, alert group and page, each a public nested class holding that screen's text. Every
 * member is an auto-property with a public getter and setter and no initializer, so strings and
 * nested groups alike stay null until something assigns them. No code here loads, checks, formats
 * or falls back on any value. Reading a page's text goes two levels deep, as in HomePage.Title,
 * and works only once the HomePage object has been assigned.
 */
using App.Platform.Localization;

namespace Member.Base
{
    /// <summary>
    /// The base type is written fully qualified because inside namespace Member.Base the bare name
    /// Localization would bind to this class itself, and a class cannot inherit from itself.
    /// Because it derives from the platform type, an instance can be passed wherever that type is
    /// accepted, but the members below are reachable only through a reference typed as this class
    /// or a cast to it.
    /// </summary>
    public class Localization : App.Platform.Localization.Localization
    {
        /// <summary>
        /// The strings from here down to WebMyAccount are flat text not tied to a single page
        /// group. Each starts as null and has no fallback, so anything that displays or formats one
        /// before it is assigned receives null.
        /// </summary>
        public string AddCalendarEventSuccessPattern { get; set; }
        public string AllText { get; set; }
        public string AppTutorial { get; set; }
        /// <summary>
        /// At is a separate property from OccurrencePage.At and RoomMapPage.At. Assigning one
        /// leaves the other two unchanged, so wording meant to match in all three places has to be
        /// set in each.
        /// </summary>
        public string At { get; set; }
        public string Book { get; set; }
        public string Booked { get; set; }
        public string ContactUs { get; set; }
        public string CreateNewCalendar { get; set; }
        /// <summary>
        /// Decline here and TosPopup.Decline are two independent values; a null in one is not
        /// filled from the other.
        /// </summary>
        public string Decline { get; set; }
        public string EnterCalendarName { get; set; }
        public string Full { get; set; }
        public string Join { get; set; }
        public string JoinWaitList { get; set; }
        public string LateCancel { get; set; }
        public string Leave { get; set; }
        public string LeaveWaitList { get; set; }
        /// <summary>
        /// AllText and MyText are stored as separate strings; nothing in the class links or derives
        /// one from the other.
        /// </summary>
        public string MyText { get; set; }
        public string NoAnnouncementCategories { get; set; }
        public string NoAnnouncementCategoriesTablet { get; set; }
        /// <summary>
        /// The singular OccurrenceEmptySpacePattern and the plural OccurrenceEmptySpacesPattern are
        /// kept as two properties. The class holds no rule for choosing between them, for example
        /// for one remaining space versus three, so that choice must be made wherever the text is
        /// used.
        /// </summary>
        public string OccurrenceEmptySpacePattern { get; set; }
        public string OccurrenceEmptySpacesPattern { get; set; }
        public string OccurrenceOnWaitListPattern { get; set; }
        /// <summary>
        /// The three PayBy strings are independent, and any of them may be null while the others
        /// are set.
        /// </summary>
        public string PayByCreditCard { get; set; }
        public string PayByDirectDebit { get; set; }
        public string PayByStoredCard { get; set; }
        public string SelectCalendar { get; set; }
        public string WaitList { get; set; }
        public string WebMyAccount { get; set; }
        /// <summary>
        /// From here on, the properties hold nested group objects rather than strings. The class
        /// never creates these objects, so each reference is null until assigned, and reading a
        /// member through it, such as DeleteAccountPopup.Title, throws NullReferenceException while
        /// the group is still null.
        /// </summary>
        public DeleteAccountLocalization DeleteAccountPopup { get; set; }
        /// <summary>
        /// DiaryRecordDeleteAlert, NoBalanceAlert and TrainerHasNoPackagesAlert share the
        /// AlertLocalization type but are three separate references. Nothing here stops them from
        /// pointing at one shared instance, and if they do, changing text through one changes it
        /// for all three.
        /// </summary>
        public AlertLocalization DiaryRecordDeleteAlert { get; set; }
        public FilterClassesPopupLocalization FilterClassesPopup { get; set; }
        public AlertLocalization NoBalanceAlert { get; set; }
        public NotificationsLocalization Notifications { get; set; }
        public PurchaseHelperLocalization PurchaseHelper { get; set; }
        public RateSessionPopupLocalization RateSessionPopup { get; set; }
        /// <summary>
        /// The date and time patterns are plain strings. This class neither parses nor validates
        /// them, so an unusable pattern is not caught here.
        /// </summary>
        public TimeFormatsLocalization TimeFormats { get; set; }
        public TosPopupLocalization TosPopup { get; set; }
        public AlertLocalization TrainerHasNoPackagesAlert { get; set; }
        /// <summary>
        /// The page groups from here to WorkoutsPage are listed alphabetically. Declaration order
        /// of auto-properties has no effect on behaviour, so a new page group can go anywhere in
        /// the list.
        /// </summary>
        public ActivityCategoriesPageLocalization ActivityCategoriesPage { get; set; }
        public AnnouncementCategoriesPageLocalization AnnouncementCategoriesPage { get; set; }
        public AnnouncementCategoryPageLocalization AnnouncementCategoryPage { get; set; }
        public AnnouncementsPageLocalization AnnouncementsPage { get; set; }
        public BookTimeslotPageLocalization BookTimeslotPage { get; set; }
        public CartPageLocalization CartPage { get; set; }
        public CashPaymentPageLocalization CashPaymentPage { get; set; }
        public ClientServicePackagePageLocalization ClientServicePackagePage { get; set; }
        public ClientServicePackagesPageLocalization ClientServicePackagesPage { get; set; }
        public ClubDirectoryLocalization ClubDirectory { get; set; }
        public CreditCardPageLocalization CreditCardPage { get; set; }
        public EditCreditCardPageLocalization EditCreditCardPage { get; set; }
        public EvsaLioArrearsPageLocalization EvsaLioArrearsPage { get; set; }
        public FeedbackPageLocalization FeedbackPage { get; set; }
        public FinalCartPageLocalization FinalCartPage { get; set; }
        public GenerateQrCodePageLocalization GenerateQrCodePage { get; set; }
        public HomePageLocalization HomePage { get; set; }
        public JoinPageLocalization JoinPage { get; set; }
        public MenuPageLocalization MenuPage { get; set; }
        public OccurrencePageLocalization OccurrencePage { get; set; }
        public PaymentPageLocalization PaymentPage { get; set; }
        public PreviewExercisePageLocalization PreviewExercisePage { get; set; }
        public PreviewExercisesPageLocalization PreviewExercisesPage { get; set; }
        public RoomMapPageLocalization RoomMapPage { get; set; }
        public SchedulePageLocalization SchedulePage { get; set; }
        public ServicePackagePageLocalization ServicePackagePage { get; set; }
        public ServicePackagesPageLocalization ServicePackagesPage { get; set; }
        public ServicePageLocalization ServicePage { get; set; }
        public ServicesPageLocalization ServicesPage { get; set; }
        public SettingsBillingPageLocalization SettingsBillingPage { get; set; }
        public SettingsEditBillingAddressPageLocalization SettingsEditBillingAddressPage { get; set; }
        public SettingsPageLocalization SettingsPage { get; set; }
        public SettingsPermissionsPageLocalization SettingsPermissionsPage { get; set; }
        public SettingsPreferencesPageLocalization SettingsPreferencesPage { get; set; }
        public SettingsProfilePageLocalization SettingsProfilePage { get; set; }
        public SettingsWalletPageLocalization SettingsWalletPage { get; set; }
        public ShopCategoriesPageLocalization ShopCategoriesPage { get; set; }
        public ShopProductDetailPageLocalization ShopProductDetailPage { get; set; }
        public ShopProductsPageLocalization ShopProductsPage { get; set; }
        public TrainerActivitiesPageLocalization TrainerActivitiesPage { get; set; }
        public TrainerPageLocalization TrainerPage { get; set; }
        public TrainersPageLocalization TrainersPage { get; set; }
        public TransactionsHistoryPageLocalization TransactionsHistoryPage { get; set; }
        public WalletPaymentPageLocalization WalletPaymentPage { get; set; }
        public WorkoutCategoriesPageLocalization WorkoutCategoriesPage { get; set; }
        public WorkoutLandingPageLocalization WorkoutLandingPage { get; set; }
        public WorkoutPageLocalization WorkoutPage { get; set; }
        public WorkoutsPageLocalization WorkoutsPage { get; set; }

        /// <summary>
        /// Collects date and time pattern strings in one group instead of spreading them across the
        /// page classes. Each is a separate string with no default, so an unassigned entry is null
        /// rather than a fallback format.
        /// </summary>
        public class TimeFormatsLocalization
        {
            public string BookingAvailableDateFormat { get; set; }
            public string ClientServicePackageItemExpiresAt { get; set; }
            public string ClientServicePackagePauseOn { get; set; }
            public string ClientServicePackagesHeaderFormat { get; set; }
            public string ExerciseDiaryCreatedAt { get; set; }
            public string HomeOccurrenceView { get; set; }
            public string HomeStrikeOutTill { get; set; }
            public string OccurrenceCellTimePattern { get; set; }
            public string OccurrenceDatePattern { get; set; }
            public string RateSessionDate { get; set; }
            public string ScheduleHeaderFormat { get; set; }
            public string SettingsProfileDob { get; set; }
            public string SettingsWalletExpiresAt { get; set; }
            public string TimeslotItemShortTime { get; set; }
            public string TransactionItemDate { get; set; }
        }

        /// <summary>
        /// Every preference label is independent, including DeleteMyAccount; the confirmation text
        /// shown afterwards lives in the root's DeleteAccountPopup group, not here.
        /// </summary>
        public class SettingsPreferencesPageLocalization
        {
            public string DefaultLocation { get; set; }
            public string DeleteMyAccount { get; set; }
            public string LinkedClientEmails { get; set; }
            public string PushNotifications { get; set; }
            public string RedirectedTo { get; set; }
            public string SubscribeCalendar { get; set; }
        }

        /// <summary>
        /// I, Me and WhoCanBookForPattern are stored as separate pieces. The class does not combine
        /// them, so any sentence built from them is assembled outside these properties.
        /// </summary>
        public class SettingsPermissionsPageLocalization
        {
            public string I { get; set; }
            public string Me { get; set; }
            public string WhoCanBookForPattern { get; set; }
        }

        /// <summary>
        /// Error and UnknownError, and Success and SuccessMessage, are distinct properties. Each
        /// pair is set independently, and neither member falls back to the other when it is null.
        /// </summary>
        public class SettingsEditBillingAddressPageLocalization
        {
            public string BillingTitle { get; set; }
            public string Error { get; set; }
            public string Ok { get; set; }
            public string ShippingTitle { get; set; }
            public string Success { get; set; }
            public string SuccessMessage { get; set; }
            public string UnknownError { get; set; }
            public string UseBillingAsShippingLabel { get; set; }
        }

        /// <summary>
        /// Title and Total here are separate from the same-named members of
        /// FinalCartPageLocalization and other groups. Nested types keep same-named members apart,
        /// so renaming one leaves the rest untouched.
        /// </summary>
        public class TransactionsHistoryPageLocalization
        {
            public string Quantity { get; set; }
            public string ReceiptTitle { get; set; }
            public string Title { get; set; }
            public string Total { get; set; }
        }

        /// <summary>
        /// This group sits among the root's popup and alert properties rather than in the page
        /// list, and its three payment labels are independent strings.
        /// </summary>
        public class PurchaseHelperLocalization
        {
            public string Cash { get; set; }
            public string CreateNewMandate { get; set; }
            public string Wallet { get; set; }
        }

        /// <summary>
        /// BuyButton and SubscribeButton are both present as separate captions, and no logic in
        /// this class decides which one is shown.
        /// </summary>
        public class FinalCartPageLocalization
        {
            public string BuyButton { get; set; }
            public string Shipping { get; set; }
            public string SubscribeButton { get; set; }
            public string SubTotal { get; set; }
            public string Title { get; set; }
            public string Total { get; set; }
        }

        /// <summary>
        /// AllTransactionsButton is only a caption; the transaction list text itself lives in
        /// TransactionsHistoryPageLocalization.
        /// </summary>
        public class SettingsBillingPageLocalization
        {
            public string AllTransactionsButton { get; set; }
            public string BillingAddress { get; set; }
            public string ShippingAddress { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// EditMode and OverviewMode are two labels held side by side, and the Item strings are
        /// per-line captions. None of them carries a value or computes a price.
        /// </summary>
        public class CartPageLocalization
        {
            public string EditMode { get; set; }
            public string ItemQuantity { get; set; }
            public string ItemTotalPrice { get; set; }
            public string ItemUnitPrice { get; set; }
            public string OverviewMode { get; set; }
            public string ProceedAndPurchase { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// AddedToCart and AddToCartButton are two separate strings, so a confirmation message and
        /// a button caption can differ.
        /// </summary>
        public class ShopProductDetailPageLocalization
        {
            public string AddedToCart { get; set; }
            public string AddToCartButton { get; set; }
            public string DescriptionLabel { get; set; }
        }

        /// <summary>
        /// The member name SearhPlaceholder is also used in ShopCategoriesPageLocalization, but the
        /// two are unrelated properties. Readers must use this exact name, and renaming it here
        /// changes only this class's member.
        /// </summary>
        public class ShopProductsPageLocalization
        {
            public string SearhPlaceholder { get; set; }
        }

        /// <summary>
        /// TitleMerchandise, TitleProgram, TitleVideo and TitleWorkout sit beside a plain Title as
        /// separate strings; this class has no mapping from a category kind to one of them.
        /// </summary>
        public class ShopCategoriesPageLocalization
        {
            public string SearhPlaceholder { get; set; }
            public string Title { get; set; }
            public string TitleMerchandise { get; set; }
            public string TitleProgram { get; set; }
            public string TitleVideo { get; set; }
            public string TitleWorkout { get; set; }
        }

        /// <summary>
        /// VersionLabelFormat is stored exactly as assigned. The class inserts no version number
        /// into it; it only holds the template.
        /// </summary>
        public class MenuPageLocalization
        {
            public string LogoutButton { get; set; }
            public string MyDevelopmentButton { get; set; }
            public string SettingsButton { get; set; }
            public string Title { get; set; }
            public string VersionLabelFormat { get; set; }
        }

        /// <summary>
        /// A minimal two-string group; both stay null until set, like every other member here.
        /// </summary>
        public class WorkoutCategoriesPageLocalization
        {
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// SearchDescription, SearchPlaceholder and Title make up the same three-member shape used
        /// by AnnouncementsPageLocalization, ActivityCategoriesPageLocalization and
        /// ServicesPageLocalization. They are still separate classes with no shared base, so adding
        /// a member to one does not add it to the others.
        /// </summary>
        public class WorkoutsPageLocalization
        {
            public string SearchDescription { get; set; }
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Holds both button captions such as StartButton, PauseButton and ResumeButton and state
        /// words such as Work, Rest, Prepare and Pause. Pause and PauseButton are distinct
        /// properties, so a status word and a caption can carry different text.
        /// </summary>
        public class WorkoutPageLocalization
        {
            public string Duration { get; set; }
            public string End { get; set; }
            public string Equipment { get; set; }
            public string Exercises { get; set; }
            public string FinishedIn { get; set; }
            public string Info { get; set; }

            public string LapLabel { get; set; }

            public string LastExercise { get; set; }
            public string LearnExercice { get; set; }
            public string MusicPickerDone { get; set; }
            public string MusicPickerTitle { get; set; }

            /// <summary>
            /// MusicTracks, MusicPickerTitle and MusicPickerDone are independent strings; none is
            /// derived from another.
            /// </summary>
            public string MusicTracks { get; set; }
            public string Next { get; set; }
            public string NextExerciseButton { get; set; }
            /// <summary>
            /// Next and NextPattern are two properties: one plain word and one template. The class
            /// fills neither from the other.
            /// </summary>
            public string NextPattern { get; set; }
            public string Note { get; set; }
            public string Now { get; set; }
            public string Pause { get; set; }
            public string PauseButton { get; set; }
            public string Prepare { get; set; }
            public string PrevExerciseButton { get; set; }
            public string PreviewExercise { get; set; }
            public string Reps { get; set; }
            public string ResetButton { get; set; }
            public string Rest { get; set; }
            public string ResumeButton { get; set; }
            public string SelectAnother { get; set; }
            public string Sets { get; set; }
            public string SplitButton { get; set; }
            public string StartButton { get; set; }
            public string StopButton { get; set; }
            /// <summary>
            /// TimeRemainingPattern and TimeRemainingPatternSimple are two independent strings.
            /// Neither is derived from the other, so each needs its own value.
            /// </summary>
            public string TimeRemainingPattern { get; set; }
            public string TimeRemainingPatternSimple { get; set; }
            public string Title { get; set; }
            public string Work { get; set; }
        }

        /// <summary>
        /// Reps and Sets repeat names from WorkoutPageLocalization but are separate values on a
        /// different type; setting one pair does not set the other.
        /// </summary>
        public class PreviewExercisesPageLocalization
        {
            public string Cycles { get; set; }
            public string Kcals { get; set; }
            public string NextExercise { get; set; }
            public string Notes { get; set; }
            public string PrepTime { get; set; }
            public string Reps { get; set; }
            public string RestTime { get; set; }
            public string Sessions { get; set; }
            public string Sets { get; set; }
            public string Time { get; set; }
            public string Title { get; set; }
            public string Weight { get; set; }
            public string WorkTime { get; set; }
        }

        /// <summary>
        /// BuyButton, StartButton and SubscribeButton are stored side by side, and nothing here
        /// chooses among them.
        /// </summary>
        public class WorkoutLandingPageLocalization
        {
            public string BuyButton { get; set; }
            public string StartButton { get; set; }
            public string SubscribeButton { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Mixes plain strings with FailureAlert, an AlertLocalization object. Unlike the strings
        /// around it, that member needs its own instance assigned before any of its text can be
        /// read.
        /// </summary>
        public class JoinPageLocalization
        {
            public string CancelButton { get; set; }
            public string ConfirmPassword { get; set; }
            public string DateOfBirth { get; set; }
            public string EmailPlaceholder { get; set; }
            public AlertLocalization FailureAlert { get; set; }
            public string FirstnamePlaceholder { get; set; }
            public string Gender { get; set; }
            public string HaveAnAccount { get; set; }
            public string HeightCm { get; set; }
            public string HomeLocation { get; set; }
            public string InvalidPasswordError { get; set; }
            public string JoinButtonText { get; set; }
            /// <summary>
            /// MessageFirstPart and MessageSecondPart are kept as two halves; the class does not
            /// join them or add spacing between them.
            /// </summary>
            public string MessageFirstPart { get; set; }
            public string MessageSecondPart { get; set; }
            public string MobileNumber { get; set; }
            public string NameAndSurname { get; set; }
            /// <summary>
            /// Password, ConfirmPassword and InvalidPasswordError are only text. No password rule
            /// or comparison lives in this class.
            /// </summary>
            public string Password { get; set; }
            public string PostCode { get; set; }
            public string SelectHomeLocationLabel { get; set; }
            public string SignInButtonText { get; set; }
            public string SurnamePlaceholder { get; set; }
            public string TownCity { get; set; }
            public string WeightKg { get; set; }
        }

        /// <summary>
        /// The same three-member shape as other listing pages, but as a separate class, so its
        /// values are set independently.
        /// </summary>
        public class AnnouncementsPageLocalization
        {
            public string SearchDescription { get; set; }
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Two independent strings; the root's NoAnnouncementCategories and
        /// NoAnnouncementCategoriesTablet texts are stored on the root, not in this group.
        /// </summary>
        public class AnnouncementCategoriesPageLocalization
        {
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        public class ActivityCategoriesPageLocalization
        {
            public string SearchDescription { get; set; }
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Holds a single Title; an unassigned instance exposes null for it.
        /// </summary>
        public class AnnouncementCategoryPageLocalization
        {
            public string Title { get; set; }
        }

        public class ServicesPageLocalization
        {
            public string SearchDescription { get; set; }
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// PersonalTitle and Title are separate strings with no logic choosing between them.
        /// </summary>
        public class TrainerActivitiesPageLocalization
        {
            public string PersonalTitle { get; set; }
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Hour, Hours, Min and Mins store singular and plural forms as separate strings. The class
        /// holds no rule picking a form from a number, so choosing Hour for a value of 1 and Hours
        /// for 2 is left to the code that builds the label.
        /// </summary>
        public class ServicePageLocalization
        {
            public string Attendees { get; set; }
            public string BookButtonText { get; set; }
            public string DurationLabelFormat { get; set; }
            public string GroupSizeLabelFormat { get; set; }
            public string Hour { get; set; }
            public string Hours { get; set; }
            public string Min { get; set; }
            public string Mins { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Many booking-rule texts come in Message and Warning pairs, such as
        /// ClientAgeViolatedMessage and ClientAgeViolatedWarning, while others such as
        /// CreditsViolatedMessage and StrikePeriodViolatedMessage have only a Message. The class
        /// has only fixed properties, so a new rule's text needs a new property here.
        /// </summary>
        public class OccurrencePageLocalization
        {
            public string AddedToWaitList { get; set; }
            public string AddToCalendar { get; set; }
            public string AlreadyBookedViolatedMessage { get; set; }
            public string AlreadyBookedViolatedWarning { get; set; }
            public string AlreadyCancelledMessage { get; set; }
            public string AlreadyCancelledWarning { get; set; }
            public string AlreadyRefundedMessage { get; set; }
            /// <summary>
            /// At and With here are independent of the root At and of RoomMapPageLocalization's At
            /// and With.
            /// </summary>
            public string At { get; set; }
            public string AttendeesCountViolatedHeader { get; set; }
            public string AttendeesCountViolatedMessage { get; set; }
            public string BookButtonText { get; set; }
            public string BookingFailed { get; set; }
            public string BookingOpens { get; set; }
            public string BookingOpensIn { get; set; }
            public string Cancel { get; set; }
            public string CantJoin { get; set; }
            public string CantJoinMessage { get; set; }
            public string ClassHasAlreadyStartedViolationMessage { get; set; }
            public string ClickToBook { get; set; }
            public string ClientAgeViolatedMessage { get; set; }
            public string ClientAgeViolatedWarning { get; set; }
            public string CreditsCannotUsedMessage { get; set; }
            public string CreditsViolatedMessage { get; set; }
            public string DailyBookingLimitViolatedMessage { get; set; }
            public string DailyBookingLimitViolatedWarning { get; set; }
            public string DailyBookingServiceLimitViolatedMessage { get; set; }
            public string DailyBookingServiceLimitViolatedWarning { get; set; }
            public string DuplicatedBookingViolatedMessage { get; set; }
            public string DuplicatedBookingViolatedWarning { get; set; }
            /// <summary>
            /// DurationLabelFormat and GroupSizeLabelFormat repeat names from
            /// ServicePageLocalization but belong to a different type, so the two pages can hold
            /// different templates.
            /// </summary>
            public string DurationLabelFormat { get; set; }
            public string FailedToLoad { get; set; }
            public string FutureBookingLimitViolatedMessage { get; set; }
            public string FutureBookingLimitViolatedWarning { get; set; }
            public string FutureBookingServiceLimitViolatedMessage { get; set; }
            public string FutureBookingServiceLimitViolatedWarning { get; set; }
            public string GroupSizeLabelFormat { get; set; }
            public string LocationClientsLimitExcessViolatedMessage { get; set; }
            public string LocationClientsLimitExcessViolatedWarning { get; set; }
            public string LocationTrainersLimitExcessViolationMessage { get; set; }
            public string LocationTrainersLimitExcessViolationWarning { get; set; }
            public string NoBookingAvailable { get; set; }
            public string NoFutureBooking { get; set; }
            public string NumberInWaitingListMessage { get; set; }
            public string Ok { get; set; }
            public string ScheduleViolatedMessage { get; set; }
            public string ScheduleViolatedWarning { get; set; }
            public string SpotUnavailableMessage { get; set; }
            public string SpotUnavailableWarning { get; set; }
            public string StrikePeriodViolatedMessage { get; set; }
            public string TimeFrameViolatedMessage { get; set; }
            public string Title { get; set; }
            public string UnknownErrorMessage { get; set; }
            public string UnknownErrorWarning { get; set; }
            public string WaitingListConflictsMessage { get; set; }
            public string WaitListLimitMessage { get; set; }
            public string WaitListLimitWarning { get; set; }
            public string WaitListNotEnabledMessage { get; set; }
            public string Warning { get; set; }
            public string With { get; set; }
        }

        /// <summary>
        /// BookClass and BookClassCode, and BookPT and BookPTCode, are separate string pairs; the
        /// class neither derives one member of a pair from the other nor checks them.
        /// </summary>
        public class HomePageLocalization
        {
            /// <summary>
            /// BanTextPattern and BanWarningTitlePattern are templates, while BanWarningMessage is
            /// a plain string. All three are stored as given, with no substitution here.
            /// </summary>
            public string BanTextPattern { get; set; }
            public string BanWarningMessage { get; set; }
            public string BanWarningTitlePattern { get; set; }
            public string BookClass { get; set; }
            public string BookClassCode { get; set; }
            public string BookPT { get; set; }
            public string BookPTCode { get; set; }
            public string Classes { get; set; }
            public string Hello { get; set; }
            public string Title { get; set; }
            public string ViewMyOblaTix { get; set; }
            public string Visits { get; set; }
            public string Welcome { get; set; }
            public string YourNextSession { get; set; }
            public string YourWeek { get; set; }
        }

        /// <summary>
        /// At and With repeat names from OccurrencePageLocalization but are separate values on this
        /// type.
        /// </summary>
        public class RoomMapPageLocalization
        {
            public string At { get; set; }
            public string Confirm { get; set; }
            public string Title { get; set; }
            public string With { get; set; }
        }

        /// <summary>
        /// Cancel, Ok and Warning duplicate names found in other groups. Each is its own property,
        /// so one page's text is never taken from another's.
        /// </summary>
        public class SchedulePageLocalization
        {
            public string AllButton { get; set; }
            public string AllInst { get; set; }
            public string AllLocations { get; set; }
            public string AllTypes { get; set; }
            public string Cancel { get; set; }
            public string CantJoinMessage { get; set; }
            public string CantJoinTitle { get; set; }
            public string ClubScheduleTitle { get; set; }
            public string LateCancelWarning { get; set; }
            public string MyScheduleTitle { get; set; }
            public string NoBookingsAlert { get; set; }
            public string NoOccurrencesText { get; set; }
            public string Ok { get; set; }
            public string Rate { get; set; }
            public string Warning { get; set; }
        }

        /// <summary>
        /// Attachment text comes in three caption and description pairs, for image, video and none.
        /// They are six independent strings with no link between a caption and its description.
        /// </summary>
        public class FeedbackPageLocalization
        {
            public string Clear { get; set; }
            public string ImageAttachButtonText { get; set; }
            public string ImageAttachmentDescriptionText { get; set; }
            public string NoneAttachButtonText { get; set; }
            public string NoneAttachmentDescriptionText { get; set; }
            public string PersonalTitle { get; set; }
            public string SendAMessage { get; set; }
            public string SendButtonText { get; set; }
            public string SuccessMessage { get; set; }
            public string TextAreaPlaceholder { get; set; }
            public string Title { get; set; }
            public string VideoAttachButtonText { get; set; }
            public string VideoAttachmentDescriptionText { get; set; }
        }

        /// <summary>
        /// Holds only the settings menu's labels. The screens they lead to keep their own text in
        /// the separate Settings page groups.
        /// </summary>
        public class SettingsPageLocalization
        {
            public string Billing { get; set; }
            public string ChangePassword { get; set; }
            public string Feedback { get; set; }
            public string LogOut { get; set; }
            public string MembershipInfo { get; set; }
            public string Permissions { get; set; }
            public string Preferences { get; set; }
            public string Profile { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Each address, phone and name field has a Label and Placeholder pair kept as separate
        /// strings. The nested Errors object is null until assigned, independent of these strings.
        /// </summary>
        public class SettingsProfilePageLocalization
        {
            public string Address1Label { get; set; }
            public string Address1Placeholder { get; set; }
            public string Address2Label { get; set; }
            public string Address2Placeholder { get; set; }
            public string Address3Label { get; set; }
            public string Address3Placeholder { get; set; }
            public string CountryLabel { get; set; }
            public string DateOfBirthLabel { get; set; }
            /// <summary>
            /// ErrorsLocalization is a distinct object from BookTimeslotPageLocalization.Errors,
            /// even though both use the same type.
            /// </summary>
            public ErrorsLocalization Errors { get; set; }
            public string Female { get; set; }
            public string LanguageLabel { get; set; }
            public string Male { get; set; }
            public string MobileNumberLabel { get; set; }
            public string MobileNumberPlaceholder { get; set; }
            public string NameLabel { get; set; }
            public string NamePlaceholder { get; set; }
            public string NotDeclared { get; set; }
            public string PhoneNumberLabel { get; set; }
            public string PhoneNumberPlaceholder { get; set; }
            public string PostcodeLabel { get; set; }
            public string PostcodePlaceholder { get; set; }
            public string SaveButtonText { get; set; }
            public string SexLabel { get; set; }
            public string SuccessMessage { get; set; }
            public string Title { get; set; }
            public string TitleLabel { get; set; }
            public string TitlePlaceholder { get; set; }
            public string TownLabel { get; set; }
            public string TownPlaceholder { get; set; }
            public string WorkNumberLabel { get; set; }
            public string WorkNumberPlaceholder { get; set; }
        }

        /// <summary>
        /// A directory group held among the page groups; every label is an independent string with
        /// no default.
        /// </summary>
        public class ClubDirectoryLocalization
        {
            public string AddressLabel { get; set; }
            public string ClubsTitle { get; set; }
            public string OpeningHoursLabel { get; set; }
            public string OpenInGoogleMaps { get; set; }
            public string RegionsTitle { get; set; }
            public string SearchClubs { get; set; }
            public string SearchRegions { get; set; }
            public string TelephoneLabel { get; set; }
            public string ViewTimeTable { get; set; }
        }

        /// <summary>
        /// EditCardYes, EditCardNo and EditCardMessage form one prompt's text but are three
        /// separate properties that are assigned and read individually.
        /// </summary>
        public class CreditCardPageLocalization
        {
            public string BuyButtonText { get; set; }
            public string CardNumber { get; set; }
            public string CheckoutSuccessfullAlertText { get; set; }
            public string CheckoutSuccessfullAlertTitle { get; set; }
            public string ChoosePaymentProvider { get; set; }
            public string Description { get; set; }
            public string EditCardMessage { get; set; }
            public string EditCardNo { get; set; }
            public string EditCardYes { get; set; }
            public string ErrorDuringServicePackageCheckout { get; set; }
            public string ErrorFailedToCreateStripeToken { get; set; }
            public string OkAnswer { get; set; }
            public string SubscribeButton { get; set; }
            public string ThreeDigitFrom { get; set; }
            public string Title { get; set; }
            public string ValidDate { get; set; }
            public string ValidThru { get; set; }
        }

        /// <summary>
        /// Its Ok and Description are independent of the same-named members of
        /// CreditCardPageLocalization.
        /// </summary>
        public class EditCreditCardPageLocalization
        {
            public string Description { get; set; }
            public string ErrorDuringUpate { get; set; }
            public string Ok { get; set; }
            public string UpdateButtonText { get; set; }
            public string UpdateSuccessfullAlertText { get; set; }
            public string UpdateSuccessfullAlertTitle { get; set; }
        }

        /// <summary>
        /// BundlesTitle, SubscriptionsTitle and TopupsTitle are separate section headings, and
        /// TopupPattern is a template stored unformatted.
        /// </summary>
        public class ServicePackagesPageLocalization
        {
            public string BottomTitle { get; set; }
            public string BundlesTitle { get; set; }
            public string PersonalTitle { get; set; }
            public string SearchPlaceholder { get; set; }
            public string SubscriptionPackage { get; set; }
            public string SubscriptionsTitle { get; set; }
            public string Title { get; set; }
            public string TopupPattern { get; set; }
            public string TopupsTitle { get; set; }
        }

        /// <summary>
        /// The Expiration suffixes for days, weeks and months are three strings with no unit logic
        /// here. ClientServicePackagePageLocalization repeats several of these names as a separate
        /// type with no shared base, so adding a member to one does not add it to the other.
        /// </summary>
        public class ServicePackagePageLocalization
        {
            public string BuyButtonTitle { get; set; }
            public string ErrorCantPayWithStripeError { get; set; }
            public string ErrorPurchaseAsyncFailed { get; set; }
            public string ExpirationDaysSuffix { get; set; }
            public string ExpirationLabelTitle { get; set; }
            public string ExpirationMonthsSuffix { get; set; }
            public string ExpirationWeeksSuffix { get; set; }
            public string PerWeek { get; set; }
            public string PriceLabelTitle { get; set; }
            public string SubscribeButtonTitle { get; set; }
            public string Subscribed { get; set; }
            public string Title { get; set; }
        }

        public class ClientServicePackagePageLocalization
        {
            public string BuyButtonTitle { get; set; }
            public string ExpirationDaysSuffix { get; set; }
            public string ExpirationLabelTitle { get; set; }
            public string ExpirationMonthsSuffix { get; set; }
            public string ExpirationWeeksSuffix { get; set; }
            public string PriceLabelTitle { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// ExpiresAtPattern and RemainingPattern are stored as given; Free is a plain word kept
        /// beside them.
        /// </summary>
        public class ClientServicePackagesPageLocalization
        {
            public string BottomTitle { get; set; }
            public string ExpiresAtPattern { get; set; }
            public string Free { get; set; }
            public string RemainingPattern { get; set; }
            public string Title { get; set; }
        }

        public class TrainersPageLocalization
        {
            public string SearchPlaceholder { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Every button caption is independent; BookingFlowCancelButton does not fall back to any
        /// other cancel text.
        /// </summary>
        public class TrainerPageLocalization
        {
            public string BiographyTitle { get; set; }
            public string BookButton { get; set; }
            public string BookingFlowCancelButton { get; set; }
            public string FeedbackButton { get; set; }
            public string QualificationsTitle { get; set; }
            public string ServicePackagesButton { get; set; }
        }

        /// <summary>
        /// Combines plain strings with three nested objects: Errors, FailedBookingAlert and
        /// SuccessfullBookingAlert. Each object is null until assigned, while Error and
        /// ErrorMessagePattern remain ordinary strings beside them.
        /// </summary>
        public class BookTimeslotPageLocalization
        {
            public string BookButton { get; set; }
            public string BookButtonFindTrainers { get; set; }
            public string BuyButton { get; set; }
            public string CancelButton { get; set; }
            public string Ends { get; set; }
            public string Error { get; set; }
            public string ErrorMessagePattern { get; set; }
            public ErrorsLocalization Errors { get; set; }
            public AlertLocalization FailedBookingAlert { get; set; }
            public string Ok { get; set; }
            public string Starts { get; set; }
            public string SubscribeButton { get; set; }
            public AlertLocalization SuccessfullBookingAlert { get; set; }
        }

        /// <summary>
        /// Declared sealed, so it cannot be used as a base class; the unsealed groups in this file
        /// can.
        /// </summary>
        public sealed class NotificationsLocalization
        {
            public string AppPush { get; set; }
            public string Email { get; set; }
            /// <summary>
            /// OneMustBeOn is only the text. No check that keeps at least one channel enabled
            /// exists in this class.
            /// </summary>
            public string OneMustBeOn { get; set; }
        }

        /// <summary>
        /// Three separate AlertLocalization objects sit beside plain strings, and each must be
        /// assigned before its text can be read.
        /// </summary>
        public sealed class GenerateQrCodePageLocalization
        {
            public string AlignYourQrCode { get; set; }
            public string ClubAccess { get; set; }
            public AlertLocalization DeviceNotRegisteredAlert { get; set; }
            public AlertLocalization DeviceRegistrationFailedAlert { get; set; }
            public string QrCodeWillRefreshPattern { get; set; }
            public AlertLocalization RegisterNewDeviceAlert { get; set; }
            public string SwipeLeftOrRight { get; set; }
        }

        /// <summary>
        /// The Template strings are stored unformatted; the class puts no balance, date or wallet
        /// value into them.
        /// </summary>
        public sealed class SettingsWalletPageLocalization
        {
            public string BalanceTemplate { get; set; }
            public string BalanceWillExpireOn { get; set; }
            public string DefaultWalletTemplate { get; set; }
            public string HeaderTemplate { get; set; }
            public string TitleTemplate { get; set; }
            public string Wallet { get; set; }
        }

        /// <summary>
        /// FailedToPurchaseAlert shares its name and type with the one in PaymentPageLocalization,
        /// yet the two are distinct properties that can hold different instances.
        /// </summary>
        public sealed class WalletPaymentPageLocalization
        {
            public string BalanceRemaining { get; set; }
            public string Description { get; set; }
            public AlertLocalization FailedToPurchaseAlert { get; set; }
            public string ValidUntil { get; set; }
            public string WalletBalance { get; set; }
        }

        /// <summary>
        /// Holds just one alert object, which stays null until assigned.
        /// </summary>
        public class PaymentPageLocalization
        {
            public AlertLocalization FailedToPurchaseAlert { get; set; }
        }

        /// <summary>
        /// All and ClearAll, and Trainer and TrainerPlaceholder, are independent strings; the class
        /// stores no filter state, only the text.
        /// </summary>
        public sealed class FilterClassesPopupLocalization
        {
            public string ActivityCategory { get; set; }
            public string All { get; set; }
            public string ClearAll { get; set; }
            public string Favourites { get; set; }
            public string Header { get; set; }
            public string LinkedClients { get; set; }
            public string Location { get; set; }
            public string ShowClasses { get; set; }
            public string ToolbarTitle { get; set; }
            public string Trainer { get; set; }
            public string TrainerPlaceholder { get; set; }
        }

        /// <summary>
        /// HideDescription and ShowDescription are two separate captions, so toggling between them
        /// is handled outside this text holder.
        /// </summary>
        public class PreviewExercisePageLocalization
        {
            public string ExerciseHistory { get; set; }
            public string HideDescription { get; set; }
            public string ShowDescription { get; set; }
            public string TrackProgress { get; set; }
        }

        public class CashPaymentPageLocalization
        {
            public string Description { get; set; }
        }

        /// <summary>
        /// Two independent strings, both null until assigned.
        /// </summary>
        public class EvsaLioArrearsPageLocalization
        {
            public string FailedToLoadText { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// HowWasPattern and SubTitlePattern are templates stored as given; the class fills in no
        /// session details.
        /// </summary>
        public sealed class RateSessionPopupLocalization
        {
            public string HowWasPattern { get; set; }
            public string LeaveFeedback { get; set; }
            public string NoThanks { get; set; }
            public string RateYourSession { get; set; }
            public string SubTitlePattern { get; set; }
            public string WriteAnOptionalComment { get; set; }
        }

        public sealed class TosPopupLocalization
        {
            public string Agree { get; set; }
            public string Decline { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Holds both plain strings and two alert objects, SuccessAlert and FailureAlert, each
        /// needing its own instance before its text can be read.
        /// </summary>
        public sealed class DeleteAccountLocalization
        {
            public string Confirm { get; set; }
            public string Description { get; set; }
            public AlertLocalization FailureAlert { get; set; }
            public string Placeholder { get; set; }
            public AlertLocalization SuccessAlert { get; set; }
            public string Title { get; set; }
            public string Warning { get; set; }
        }
    }
}

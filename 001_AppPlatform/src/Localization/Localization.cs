/*
 * Holds the UI texts for the current language, filled from JSON resource files. SetLanguage
 * chooses a language code: the explicit argument, then the saved user locale, then the device
 * language. It loads the English defaults from the base and app assemblies, then overlays the
 * chosen language's files. Each file is applied twice: JsonConvert.PopulateObject sets the typed
 * properties, and the raw JSON is merged into _jLocal for lookups by path through TryGetValue.
 * SupportedLanguages narrows the built-in list to the club's configured locales.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.ResourceService;
using App.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Platform.Localization
{
	public class Localization : ILocalization
	{
		/// <summary>
		/// Merged JSON of every file loaded so far. It is null until the first successful load, and
		/// until then TryGetValue returns its default.
		/// </summary>
		private JObject _jLocal;
		public string AllOptions { get; set; }
		public string Back { get; set; }
		public string Cancel { get; set; }
		public string Close { get; set; }
		public string Continue { get; set; }

		/// <summary>
		/// Built from CurrentLanguage's culture, such as "en-GB", so it needs SetLanguage to have
		/// run first.
		/// </summary>
		public CultureInfo Culture => CultureInfo.GetCultureInfo(CurrentLanguage.Culture);
		public Locale CurrentLanguage { get; private set; }
		public string FacebookTitle { get; set; }
		public string FailedLoad { get; set; }
		public string Finish { get; set; }
		public string InstagramTitle { get; set; }
		public string ModifyMusic { get; set; }
		public string NoSongsSelected { get; set; }
		public string NothingToShow { get; set; }
		public string PriceCurrencyValuePattern { get; set; }
		public string QuestionStepOfCountPattern { get; set; }
		public string Retry { get; set; }
		public string SearchMusic { get; set; }
		public string Select { get; set; }
		public string SelectAsManyAsYouLike { get; set; }
		public string SelectAtLeast { get; set; }
		public string SelectUpTo { get; set; }
		public string SkipText { get; set; }

		public Locale[] SupportedLanguages
		{
			get
			{
				// A locale is kept when any club locale starts with its code, ignoring case; for
				// example, "ES-es" keeps Spanish. With no club settings or an empty list, all six
				// languages are returned.
				var otherLocales = Resolver.Resolve<IBasePreferences>().CurrentClubSettings?.OtherLocales;
				if (otherLocales?.Any() == true)
				{
					return _allLanguages
						.Where(x => otherLocales.Any(y => y.StartsWith(x.Code, StringComparison.OrdinalIgnoreCase)))
						.ToArray();
				}

				return _allLanguages;
			}
		}

		public string ThankYou { get; set; }

		public string TwitterTitle { get; set; }

		/// <summary>
		/// The path is a JSON.NET SelectToken path, such as "LoginPage.LoginButtonText". The
		/// default is returned when no token matches or its value is null.
		/// </summary>
		public string TryGetValue(string path, string defaultValue = null)
		{
			return _jLocal?.SelectToken(path)?.Value<string>() ?? defaultValue;
		}

		public void SetLanguage(string code = null)
		{
			try
			{
				var device = Resolver.Resolve<IDevice>();
				var userLocale = Resolver.Resolve<IBasePreferences>().UserLocale;
				var langCode = device.Language;
				if (!string.IsNullOrEmpty(code))
				{
					langCode = code;
				}
				else if (!string.IsNullOrEmpty(userLocale))
				{
					langCode = userLocale;
				}

				// Codes are compared exactly. An unsupported code such as "fr", or one the club
				// filter removed, falls back to English.
				var locale = SupportedLanguages.FirstOrDefault(x => x.Code == langCode) ?? _defaultLanguage;

				// Asking for the current language again does nothing, so repeated calls do not
				// reload the files.
				if (CurrentLanguage?.Code == locale.Code)
				{
					return;
				}

				var appDomain = Resolver.Resolve<AppDomain>();
				var styleManager = Resolver.Resolve<IStyleManager>();
				// Unless the default is already current, the default texts are loaded before anything
				// else. A later partial file then overrides them, and missing keys keep English values.
				if (CurrentLanguage?.Code != _defaultLanguage.Code)
				{
					TryUpdateLocale(appDomain.BaseAssembly, _defaultLanguage);
					TryUpdateLocale(appDomain.AppAssembly, _defaultLanguage);
					// English becomes current here, so if the target's base file is absent below,
					// the exception leaves English texts and direction in place.
					CurrentLanguage = _defaultLanguage;
					styleManager.SetDirection();
				}

				// When the target is English itself, the work is done after the default load.
				if (CurrentLanguage.Code == locale.Code)
				{
					return;
				}

				// The base assembly must have a file for the language. The app assembly's file is
				// optional, and its result below is ignored.
				if (!TryUpdateLocale(appDomain.BaseAssembly, locale))
				{
					throw new BaseException("Can't find " + code + " localization in Base Assembly.");
				}

				CurrentLanguage = locale;
				TryUpdateLocale(appDomain.AppAssembly, locale);
				styleManager.SetDirection();
			}
			catch (Exception ex)
			{
				// Every failure, including the one above, reaches callers as a BaseException that
				// wraps the cause.
				throw new BaseException("Problem to set " + code + " localization.", ex);
			}
		}

		/// <summary>
		/// Looks for a resource named after the upper-cased code, then the upper-cased culture; for
		/// Spanish these are "ES.json", then "ES-ES.json". It returns false when neither exists,
		/// and nothing changes then.
		/// </summary>
		private bool TryUpdateLocale(Assembly assembly, Locale lang)
		{
			var stream = Utils.ResourceHelper.LoadStreamFromResource(lang.Code.ToUpper() + ".json", assembly) ??
				Utils.ResourceHelper.LoadStreamFromResource(lang.Culture.ToUpper() + ".json", assembly);

			if (stream != null)
			{
				using (var sr = new StreamReader(stream))
				{
					var content = sr.ReadToEnd();
					// Only properties present in the file are overwritten, so the earlier English
					// values stay for the rest.
					JsonConvert.PopulateObject(content, this);
					var json = JObject.Parse(content);
					// Values from the newer file replace same-named ones in the earlier JSON, so
					// path lookups follow the same layering as the properties.
					_jLocal?.Merge(json);
					if (_jLocal is null)
					{
						_jLocal = json;
					}

					return true;
				}
			}

			return false;
		}

		public TimeFormatsLocalization AppTimeFormats { get; set; }

		public ImagePickerMenuLocalization ImagePickerMenu { get; set; }

		public AlertLocalization NoInternetConnectionAlert { get; set; }

		public AlertLocalization NoServerConnectionAlert { get; set; }

		public AlertLocalization OutdatedVersionAlert { get; set; }

		public RateMeLocalization RateMe { get; set; }

		public ScheduleLocalization Schedule { get; set; }

		public CommitmentPageLocalization CommitmentPage { get; set; }

		public GettingStartedPageLocalization GettingStartedPage { get; set; }

		public LoginPageLocalization LoginPage { get; set; }

		public PreviewPageLocalization PreviewPage { get; set; }

		public SelectOptionPageLocalization SelectOptionPage { get; set; }

		public SettingsChangePasswordPageLocalization SettingsChangePasswordPage { get; set; }

		public StopwatchPageLocalization StopwatchPage { get; set; }

		public StopwatchSettingsPageLocalization StopwatchSettingsPage { get; set; }

		/// <summary>
		/// Each entry is code, culture and display name. SupportedLanguages keeps this order.
		/// </summary>
		private readonly Locale[] _allLanguages = new[]
		{
			new Locale("ar", "ar-AE", " عربى"),
			new Locale("ca", "ca-ES", "Català"),
			new Locale("en", "en-GB", "English"),
			new Locale("es", "es-ES", "Español"),
			new Locale("it", "it-IT", "Italiano"),
			new Locale("zh", "zh-CN", "中文")
		};

		/// <summary>
		/// A separate instance that matches the English entry. SetLanguage compares languages by
		/// Code, never by reference.
		/// </summary>
		private readonly Locale _defaultLanguage = new Locale("en", "en-GB", "English");

		#region Nested
		/// <summary>
		/// Each nested class mirrors a JSON object of the same name in the locale files, and
		/// PopulateObject fills it by property name.
		/// </summary>
		public class PreviewPageLocalization
		{
			public string Downloading { get; set; }
		}

		public class ImagePickerMenuLocalization
		{
			public string Cancel { get; set; }
			public string PickImage { get; set; }
			public string PickVideo { get; set; }
			public string Remove { get; set; }
			public string Show { get; set; }
			public string TakeImage { get; set; }
			public string TakeVideo { get; set; }
		}

		public class ScheduleLocalization
		{
			public string TodayButtonText { get; set; }
			public string WeekOfText { get; set; }
		}

		public class SelectOptionPageLocalization
		{
			public string Cancel { get; set; }
			public string Done { get; set; }
			public string Title { get; set; }
		}

		public class RateMeLocalization
		{
			public string LaterButton { get; set; }
			public string NoButton { get; set; }
			public string Text { get; set; }
			public string Title { get; set; }
			public string YesButton { get; set; }
		}

		public class StopwatchSettingsPageLocalization
		{
			public string Caption { get; set; }
			public string Description { get; set; }
			public string Title { get; set; }
		}

		public class StopwatchPageLocalization
		{
			public string Description { get; set; }
			public string Lap { get; set; }
			public string Reset { get; set; }
			public string Split { get; set; }
			public string Start { get; set; }
			public string Stop { get; set; }
			public string Title { get; set; }
		}

		public class CommitmentPageLocalization
		{
			public string AcceptButtonText { get; set; }

			public string AppName { get; set; }

			public string Change { get; set; }

			public string CompanyName { get; set; }

			public string DeclineButtonText { get; set; }

			/// <summary>
			/// Text is a format string with CompanyName as {0}; for example, "Welcome to {0}" with
			/// "Club" gives "Welcome to Club". Text must use no other placeholder index.
			/// </summary>
			public string DisplayedText => Text == null ? null : string.Format(Text, CompanyName);

			public string Error { get; set; }

			public string Next { get; set; }

			public string Ok { get; set; }

			public string PleaseChangePasswrod { get; set; }

			public string SeeAccessPin { get; set; }

			public string Text { get; set; }

			public string UnknownError { get; set; }

			public string Welcome { get; set; }

			public string WelcomeToYourAppPattern { get; set; }
		}

		public class SettingsChangePasswordPageLocalization
		{
			public string ConfirmNewPasswordLabel { get; set; }
			public string ConfirmNewPasswordPlaceholder { get; set; }
			public string CurrentPasswordLabel { get; set; }
			public string CurrentPasswordPlaceholder { get; set; }
			public ErrorsLocalization Errors { get; set; }
			public string NewPasswordLabel { get; set; }
			public string NewPasswordPlaceholder { get; set; }
			public string SaveButtonText { get; set; }
			public string SuccessMessage { get; set; }
			public string Title { get; set; }
		}

		public class GettingStartedPageLocalization
		{
			public string GettingStartedButtonText { get; set; }
			public string JoinButtonText { get; set; }
			public string NoAccount { get; set; }
			public string Welcome { get; set; }
			public string WelcomeInfo { get; set; }
		}

		public class LoginPageLocalization
		{
			public AlertLocalization FailedForPasswordResetAlert { get; set; }
			public string ForgotPasswordButtonText { get; set; }
			public AlertLocalization InvalidLoginAlert { get; set; }
			public string JoinButtonText { get; set; }
			public string LoginButtonText { get; set; }
			public AlertLocalization NoEmailForPasswordResetAlert { get; set; }
			public string PasswordPlaceholder { get; set; }
			public AlertLocalization SuccessfullPasswordResetAlert { get; set; }
			public string UsernamePlaceholder { get; set; }
		}
		public class TimeFormatsLocalization
		{
			public string PeriodViewCurrentWeek { get; set; }

			public string ShortTimeSpanFormat { get; set; }
		}

		#endregion
	}
}

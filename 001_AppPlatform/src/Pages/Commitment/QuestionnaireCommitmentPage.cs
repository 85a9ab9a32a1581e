/*
 * Walks a user through a questionnaire. The flow starts on a welcome view (Index -1), shows one
 * view per question, and ends on a thank-you view (Index equal to the question count).
 * UpdateContent rebuilds the content for the current Index: it parses rule tags in the question
 * title into predicates over the number of selected choices, and builds tappable choice views
 * whose selection is stored on the choice models. OnNext and OnBack change Index behind a shared
 * busy flag, play a blink, then rebuild on the main thread. From the thank-you view, OnNext posts
 * a benchmark built from every question's choices and accepts the EULA when the request succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using App.Platform.Api.Controllers.Benchmarks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Benchmarks.Create;
using Brasalia.Core.Api.Models.Serialize.BenchmarkValue;
using Brasalia.Core.Api.Models.Serialize.Norm;
using Index = Brasalia.Core.Api.Models.Serialize.BenchmarkValue.Index;
using Xamarin.Forms;

namespace App.Platform.Pages.Commitment
{
	[Provides(typeof(QuestionnaireCommitmentPage))]
	public class QuestionnaireCommitmentPage : BaseCommitmentPage
	{
		public Image BackgroundImageControl { get; set; }
		public ContentView Overlay { get; set; }
		/// <summary>
		/// Matches tags such as "[=2]", "[&lt;4]" or "[&gt;1]". Group 1 is the comparison sign and
		/// group 2 the number, so "[&lt;4]" gives "&lt;" and "4".
		/// </summary>
		public const string QuestionRulePattern = @"\[([<=>])(\d+)\]";

		public Button BackButton { get; set; }
		public Button NextButton { get; set; }
		public Button ContinueButton { get; set; }
		public ContentView BottomSeparator { get; set; }

		public StackLayout ContentLayout { get; set; }
		public StackLayout OuterLayout { get; set; }
		public AbsoluteLayout BottomLayout { get; set; }
		public Label QuestionNumberLabel { get; set; }
		public Label QuestionLabel { get; set; }
		public Label SelectLabel { get; set; }

		protected Grid PageLayout { get; set; }
		protected List<Show> Questions { get; set; }

		/// <summary>
		/// Indexes Questions directly, so it is only valid once UpdateContent has checked that
		/// Index lies inside the list.
		/// </summary>
		protected Show CurrentQuestion => Questions[Index];

		/// <summary>
		/// Strips rule tags from the title for display, e.g. "Pick goals [=2]" becomes "Pick
		/// goals".
		/// </summary>
		protected string CurrentQuestionTitle => Regex.Replace(CurrentQuestion.Title, QuestionRulePattern, string.Empty).Trim();

		/// <summary>
		/// Predicates applied to the count of selected choices; Next is enabled only when all of
		/// them hold.
		/// </summary>
		protected List<Predicate<int>> CurrentQuestionRules { get; set; }

		/// <summary>
		/// Cap on selections enforced by the tap handler; int.MaxValue means no cap.
		/// </summary>
		protected int MaxOptionsNum { get; set; }

		protected override async void OnPageLoaded()
		{
			base.OnPageLoaded();
			await Task.Delay(200);

			Device.BeginInvokeOnMainThread(() =>
			{
				Overlay.FadeTo(0.5, 1000, Easing.CubicInOut);
			});
		}

		protected override void SetupControls()
		{
			base.SetupControls();
			
			BackgroundImageControl = new Image { StyleClass = new [] { "BackgroundImage" }	};
					
			OuterLayout = new StackLayout();
			ContentLayout = new StackLayout {StyleClass = new [] { nameof(ContentLayout) } };
			BottomLayout = new AbsoluteLayout { StyleClass = new [] { "AbsoluteBottomLayout" } };
			BottomSeparator = new ContentView { StyleClass = new [] { "Separator" } };
			BackButton = new Button { StyleClass = new [] { "BottomLayoutButton" }, Command = new Command(OnBack), Text = Localization.Back.ToUpper()};
			NextButton = new Button { StyleClass = new [] { "BottomLayoutButton" }, Command = new Command(OnNext)};
			ContinueButton = new Button { StyleClass = new [] { "BottomLayoutButton" }, Command = new Command(OnNext)};
			Overlay = new ContentView { StyleClass = new [] { "ShadowOverlay" }, Opacity = 0 };
			QuestionNumberLabel = new Label { StyleClass = new[] { "ContentLayoutQuestionNumberLayoutLabel"}, FontSize = 18};
			QuestionLabel = new Label { StyleClass = new [] {nameof(QuestionLabel)}};
			SelectLabel = new Label { FontSize = 18 };
		}

		protected override void SetupLayout()
		{
			base.SetupLayout();

			PageLayout = new Grid();
			PageLayout.Children.Add(BackgroundImageControl);
			PageLayout.Children.Add(Overlay);
			BottomLayout.Children.Add(BackButton);
			BottomLayout.Children.Add(NextButton);
			BottomLayout.Children.Add(ContinueButton);
			BottomLayout.Children.Add(BottomSeparator);
			
			// The proportional bounds put Next on the right half, Back on the left half and
			// Continue across the full width.
			AbsoluteLayout.SetLayoutFlags(NextButton, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(NextButton, new Rectangle(1, 0, 0.5, 1));
			
			AbsoluteLayout.SetLayoutFlags(ContinueButton, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(ContinueButton, new Rectangle(0, 0, 1, 1));
			
			AbsoluteLayout.SetLayoutFlags(BackButton, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(BackButton, new Rectangle(0, 0, 0.5, 1));
			
			AbsoluteLayout.SetLayoutFlags(BottomSeparator, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.HeightProportional);
			AbsoluteLayout.SetLayoutBounds(BottomSeparator, new Rectangle(0.5, 0, 2, 1));
		
			OuterLayout.Children.Add(new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Content = ContentLayout });
			OuterLayout.Children.Add(BottomLayout);

			PageLayout.Children.Add(OuterLayout);
			
			Content = PageLayout;
		}
		
		protected override void OnIntentSet()
		{
			// Falls back to an empty list when the intent has no norm set, so only the welcome and
			// last views apply.
			Questions = Intent?.NormSet != null ? Intent.NormSet?.Norms : new List<Show>();
			UpdateContent();
		}

		/// <summary>
		/// -1 is the welcome view, 0 to Count-1 are questions, and Count is the thank-you view.
		/// </summary>
		protected int Index { get; set; } = -1;

		protected void UpdateContent()
		{
			UpdateBottomButtonsLayout();
			ContentLayout.Children.Clear();

			if (Index < 0)
			{
				ContentLayout.Children.Add(new Image {StyleClass = new [] {"ContentLayoutLogoText"}});
				ContentLayout.Children.Add(new Label{ StyleClass = new [] {"ContentLayoutLabelWelcome"}, Text = Localization.CommitmentPage.Welcome.ToUpper()});
				ContentLayout.Children.Add(new Label{ StyleClass = new [] {"ContentLayoutLabelSubWelcome"}, Text = HtmlUtility.ExpandHtmlEntities(Intent.Text)});
				return;
			}
				
			var questionNumberLayout = new StackLayout {StyleClass = new [] { "ContentLayoutQuestionNumberLayout"}};
			questionNumberLayout.Children.Add(QuestionNumberLabel);
			ContentLayout.Children.Add(questionNumberLayout);
			ContentLayout.Children.Add(QuestionLabel);

			// Past the last question the number and question labels are reused for the thank-you
			// text.
			if (Index >= Questions?.Count)
			{
				ShowLastPage();
				return;
			}
			
			ContentLayout.Children.Add(SelectLabel);
			
			QuestionNumberLabel.Text = string.Format(Localization.QuestionStepOfCountPattern, Index + 1, Questions?.Count);
			QuestionLabel.Text = CurrentQuestionTitle;

			// Rules and the cap are reset on every rebuild, so each question starts from its own
			// tags.
			CurrentQuestionRules = new List<Predicate<int>>();
			MaxOptionsNum = int.MaxValue;
			var matches = Regex.Matches(CurrentQuestion.Title, QuestionRulePattern);
			// Tags are applied in order and a later tag overwrites the cap and label. "[>1][<4]"
			// gives rules v>1 and v<4, a cap of 3 and the "up to 3" label.
			foreach (Match m in matches)
			{
				var num = int.Parse(m.Groups[2].Value);

				switch (m.Groups[1].Value)
				{
					case "=":
						MaxOptionsNum = num;
						SelectLabel.Text = $"{Localization.Select} {MaxOptionsNum}";
						CurrentQuestionRules.Add(v => v == num);
						break;
					case "<":
						// "[<4]" allows at most 3 selections, so the cap is the number minus one.
						MaxOptionsNum = num - 1;
						SelectLabel.Text = $"{Localization.SelectUpTo} {MaxOptionsNum}";
						CurrentQuestionRules.Add(v => v < num);
						break;
					// No cap is set here; the minimum shown is the number plus one, so "[>1]"
					// reads "at least 2".
					case ">":
						CurrentQuestionRules.Add(v => v > num);
						SelectLabel.Text = $"{Localization.SelectAtLeast} {num + 1}";
						break;
				}
			}

			// No recognised tag means any non-zero count is accepted.
			if (!CurrentQuestionRules.Any())
			{
				SelectLabel.Text = Localization.SelectAsManyAsYouLike;
			}

			// Added after the emptiness check so it does not hide the free-choice label, yet every
			// question needs at least one selection.
			CurrentQuestionRules.Add(v => v > 0);

			var choicesLayout = new StackLayout { StyleClass = new [] { "ContentLayoutChoicesLayout"} };

			// One recognizer is shared by all choice views; the sender tells which view was
			// tapped.
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (sender, e) =>
			{
				var choice = sender as ContentView;
				// At the cap, taps on unselected views are ignored while selected ones can still
				// be cleared. The exact class match keeps the unselected class from matching its
				// "Selected" variant.
				if (choicesLayout.Children.Count(x => x.StyleClass.Contains("ContentLayoutChoicesLayoutContentViewSelected")) == MaxOptionsNum && choice.StyleClass.Contains("ContentLayoutChoicesLayoutContentView"))
				{
					return;
				}

				var choiceModel = choice.BindingContext as Show.OptionsHash.ChoiceModel;
				// Selection lives on the model, so rebuilt views restore it when the user returns
				// to a question.
				choiceModel.IsSelected = !choiceModel.IsSelected;

				// Interpolating null adds nothing, giving either the base class or the base class
				// plus "Selected".
				choice.StyleClass = new[]
					{$"ContentLayoutChoicesLayoutContentView{(choiceModel.IsSelected ? "Selected" : null)}"};

				var label = choice.Content as Label;
				if (label != null)
				{
					label.StyleClass = new[]
					{
						$"ContentLayoutChoicesLayoutContentViewLabel{(choiceModel.IsSelected ? "Selected" : null)}"
					};
				}

				UpdateNextButtonAvailability(choicesLayout);
			};

			// Options are replaced with the values 1 to 10 on each rebuild, so earlier picks on
			// this question are dropped when it is shown again.
			if (Questions?[Index].Unit == UnitEnum.ComplexNumeric)
			{
				Questions[Index].Options = new Show.OptionsHash
				{
					ChoiceModels = Enumerable.Range(1, 10).Select(i=>new Show.OptionsHash.ChoiceModel{Value = i.ToString()}).ToList()
				};
			}
			// Yes/no questions require exactly one pick, whatever tags the title has, and their
			// options are recreated on each rebuild.
			if (Questions?[Index].Unit == UnitEnum.YesNo)
			{
				MaxOptionsNum = 1;
				SelectLabel.Text = "";
				CurrentQuestionRules.Add(v => v == 1);
				Questions[Index].Options = new Show.OptionsHash
				{
					ChoiceModels = new List<Show.OptionsHash.ChoiceModel>
					{
						new Show.OptionsHash.ChoiceModel {Value = "Yes", IsSelected = false},
						new Show.OptionsHash.ChoiceModel {Value = "No", IsSelected = false}
					}
				};
			}
			
			var choiceModels = Questions?[Index].Options?.ChoiceModels;
			if (choiceModels != null)
			{
				foreach (var choice in choiceModels)
				{
					choicesLayout.Children.Add(new ContentView
					{
						StyleClass = new [] { (choice.IsSelected ? "ContentLayoutChoicesLayoutContentViewSelected" : "ContentLayoutChoicesLayoutContentView")},
						BindingContext = choice,
						GestureRecognizers = { tapGestureRecognizer },
						Content = new Label
						{
							StyleClass = new [] { (choice.IsSelected ? "ContentLayoutChoicesLayoutContentViewLabelSelected" : "ContentLayoutChoicesLayoutContentViewLabel")},
							Text = choice.Value
						}
					});
				}
			}
			
			// Evaluated once before any tap, so a revisited question with saved selections enables
			// Next at once.
			UpdateNextButtonAvailability(choicesLayout);
			
			ContentLayout.Children.Add(choicesLayout);
		}

		protected void UpdateNextButtonAvailability(StackLayout choicesLayout)
		{
			// Counts selected views by style class and passes that count to every rule.
			NextButton.IsEnabled = CurrentQuestionRules.All(r => r.Invoke(
				choicesLayout.Children.Count(x => x.StyleClass.Contains("ContentLayoutChoicesLayoutContentViewSelected"))));

			// Fades the bottom bar in when Next becomes available while the bar is fully
			// transparent.
			if (NextButton.IsEnabled && BottomLayout.Opacity == 0)
			{
				BottomLayout.Animate("opacity", (d) => { BottomLayout.Opacity = d; });
			}
		}

		protected void UpdateBottomButtonsLayout()
		{
			// The welcome and thank-you views show only Continue; question views show Back and
			// Next with the separator.
			var isLastView = Index < 0 || Index >= Questions?.Count;
			ContinueButton.IsVisible = isLastView;
			BackButton.IsVisible = !isLastView;
			NextButton.IsVisible = !isLastView;
			BottomSeparator.IsVisible = !isLastView;

			// On the first question Back is only transparent, not hidden; OnBack ignores it
			// because Index is 0.
			BackButton.Opacity = Index > 0 ? 1 : 0;

			ContinueButton.Text = (Index < 0 ? Localization.Continue : Localization.Close).ToUpper();
			// The last question labels Next as Finish.
			NextButton.Text = (Questions != null && Index == Questions.Count - 1 ? Localization.Finish : Localization.CommitmentPage.Next).ToUpper();
		}

		protected virtual void ShowLastPage()
		{
			QuestionNumberLabel.Text = Localization.ThankYou;
			QuestionLabel.Text = string.Format(Localization.CommitmentPage.WelcomeToYourAppPattern,Localization.CommitmentPage.AppName);
		}

		/// <summary>
		/// Fades the content out and back in over 1000 ms, disabling input until the animation
		/// ends. Returning after 500 ms lets callers rebuild at the midpoint, while the content is
		/// invisible.
		/// </summary>
		protected Task BlinkContent()
		{
			OuterLayout.IsEnabled = false;
			var blink = new Animation();
			blink.Add(0, 0.5, new Animation(v =>
			{
				OuterLayout.Opacity = v;
			}, 1, 0));
			blink.Add(0.5, 1, new Animation(v =>
			{
				OuterLayout.Opacity = v;
			}, 0, 1));
			blink.Commit(BottomLayout, "bottomAnim", 16, 1000, Easing.CubicInOut,(d, b) =>
			{				
				OuterLayout.IsEnabled = true;
			});
			return Task.Delay(500);
		}

		/// <summary>
		/// _isBusy drops taps that arrive while a step is awaiting; _isQuestionnairePassed blocks
		/// OnNext once submission has started.
		/// </summary>
		private bool _isBusy;
		private bool _isQuestionnairePassed;
		
		protected async void OnNext()
		{
			if (_isBusy || _isQuestionnairePassed)
			{
				return;
			}
			
			_isBusy = true;
			try
			{
				// Index equals the count only on the thank-you view, where Continue submits the
				// answers.
				if (Index == Questions?.Count)
				{
					if (Intent.NormSet != null)
					{
						var benchmarkHash = new Request.BenchmarkHash
						{
							Scored =  false,
							Score = 0L,
							Notes = string.Empty,
							UserId = BasePreferences.CurrentUser.Id,
							SetId = Intent.NormSet.Id,
							Date = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day),
							BenchmarkValues =new List<Index>()
						};

						// Adds one value per question, carrying that question's chosen options.
						for (int i = 0; i < Questions?.Count; i++)
						{
							benchmarkHash.BenchmarkValues.Add(new Index
							{
								NormId = Questions?[i].Id,
								Scored = false,
								Score =  0L,
								Options = new Index.OptionsHash
								{
									Choices =  Questions?[i].Options?.Choices.ToArray()
								}
							});
						}
						
						if (_isQuestionnairePassed)
						{
							return;
						}

						// Set before the request is awaited, so a second tap during the request
						// returns at the top of OnNext.
						_isQuestionnairePassed = true;
						var response = await new BenchmarksController().CreateAsync(new Request{Benchmark = benchmarkHash});
						if (response.IsSuccessStatusCode)
						{
							// The EULA is accepted only when the request returns a success status.
							AcceptEula();
						}
					}

					return;
				}

				// Without a norm set, Continue on the welcome view accepts the EULA directly, and
				// Index stays at -1.
				if (Intent.NormSet == null)
				{
					await BlinkContent();
					AcceptEula();
				}
				else
				{										
					// Goes from -1 to the first question, and from the last question to Count, the
					// thank-you view.
					Index++;
					await BlinkContent();
				}
				
				// The rebuild runs on the main thread after the blink's midpoint.
				Device.BeginInvokeOnMainThread(UpdateContent);
			}
			finally
			{
				_isBusy = false;
			}
		}

		protected async void OnBack()
		{
			if (_isBusy)
			{
				return;
			}
			
			_isBusy = true;
			try
			{
				// No step back from the welcome view or the first question.
				if (Index <= 0)
				{
					return;
				}
				
				Index--;
				await BlinkContent();
				Device.BeginInvokeOnMainThread(UpdateContent);
			}
			finally
			{
				_isBusy = false;
			}
		}
	}
}

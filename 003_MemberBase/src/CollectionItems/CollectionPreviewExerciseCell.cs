/*
 * Shows one exercise in a preview list. SetupUI builds a grid holding the thumbnail, a text stack
 * of the name plus four reusable sublabels, a code label, and a divider line spanning the three
 * columns. OnModelUpdated clears every sublabel, fills only the ones the exercise kind needs, then
 * hides each sublabel and the code label whose text is blank. Because of this, a row reused for a
 * different kind shows no leftover lines.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.Excercise;
using Show = Member.Base.Api.Models.Serialize.Excercise.Show;
using App.Platform;
using Member.Base.Api.Models.Serialize.Service;
using Brasalia.Core.Api.Models.Serialize.Location;
using Member.Base.Api.Controllers.Services;
using App.Platform.Utils;
using App.Platform.Extensions;
using App.Platform.ViewModels.Base;
using Member.Base.Views;
using Member.Base.Api.Models.Services;
using App.Platform.Views;
using App.Platform.Pages;
using Member.Base.Api.Controllers.Tags;
using Brasalia.Core.Api;

namespace Member.Base.CollectionItems
{
	[Provides(typeof(CollectionPreviewExerciseCell))]
	public class CollectionPreviewExerciseCell : App.Platform.CollectionViewCell
	{
		protected Xamarin.Forms.Grid ItemLayout { get; set; }


		private Xamarin.Forms.Label _codeLabel;
		private Xamarin.Forms.Image _image;
		private Xamarin.Forms.Label _nameLabel;
		/// <summary>
		/// Four slots because the Tabata and sets-reps layouts fill up to four lines; the time kind
		/// fills two.
		/// </summary>
		private Xamarin.Forms.Label[] _sublabels = new Xamarin.Forms.Label[4];

		protected readonly Localization Localization;

		/// <summary>
		/// The injected localization supplies every caption prefix and the culture used for time
		/// formatting.
		/// </summary>
		public CollectionPreviewExerciseCell(Localization localization)
		{
			this.Localization = localization;
		}

		protected override void SetupUI()
		{
		   _nameLabel = new Xamarin.Forms.Label()
			.SetClass("CollectionPreviewExerciseCellNameLabel");

		   _image = new Xamarin.Forms.Image()
			.SetClass("CollectionPreviewExerciseCellImage");

		    for (var i = 0; i < _sublabels.Length; i++)
			{
				 _sublabels[i] =   new Xamarin.Forms.Label().SetClass("CollectionPreviewExerciseCellSublabel");
			}


			var textStack = new Xamarin.Forms.StackLayout
			{
				Children =
				{
					_nameLabel,
				}
			}
			.SetClass("CollectionPreviewExerciseCellStackLayout");


			foreach (var sublabel in _sublabels)
			{
				textStack.Children.Add(sublabel);
			}

			_codeLabel =  new Xamarin.Forms.Label()
				.SetClass("CollectionPreviewExerciseCodeLabel");


			var mainLineDown = new Xamarin.Forms.BoxView()
			   .SetClass("HorizontalLineMain");

			ItemLayout = new Xamarin.Forms.Grid()
			   .SetClass("CollectionPreviewExerciseCellGrid");

			// The image takes cell 0,0; the divider is also added at 0,0 and stretched over all
			// three columns by the span set below.
			ItemLayout.Children.Add(_image);
			ItemLayout.Children.Add(textStack, 1, 0);
			ItemLayout.Children.Add(_codeLabel, 2, 0);
			ItemLayout.Children.Add(mainLineDown);

			Xamarin.Forms.Grid.SetColumnSpan(mainLineDown, 3);


			this.Content = ItemLayout;
		}

		protected override void OnModelUpdated(object model)
		{
			// When the model does not resolve to a Show, the cell is left exactly as the previous
			// binding drew it.
			model = App.Platform.ViewModels.Base.ViewModelHelper.GetModelFromObject<Show>(model);

			var show = model as Show;

			if (show != null)
			{
				// Clearing first matters because each kind writes only some slots; without it, a
				// row reused from a Tabata item would keep its old cycles text.
				foreach (var sublabel in _sublabels)
				{
					sublabel.Text = "";
				}
				 

				if (show.Kind == Show.KindEnum.Time)
				{
					// TotalTime is in seconds and printed as minutes and seconds, so 95 gives
					// 01:35; calories stay blank when null or not positive.
					_sublabels[0].Text = Localization.PreviewExercisesPage.Time + " " + TimeSpan.FromSeconds( show.TotalTime).ToString(@"mm\:ss", Localization.Culture);
					_sublabels[1].Text =  show.Kcals.GetValueOrDefault() <= 0 ? "" :  string.Format("{0} {1}", Localization.PreviewExercisesPage.Kcals,  show.Kcals);
				}
				else if (show.Kind == Show.KindEnum.Tabata)
				{
					_sublabels[0].Text = Localization.PreviewExercisesPage.Time + " " + TimeSpan.FromSeconds(show.TotalTime).ToString(@"mm\:ss", Localization.Culture);
					_sublabels[1].Text = Localization.PreviewExercisesPage.Sessions + " " +  show.Sessions.ToString();
					_sublabels[2].Text = Localization.PreviewExercisesPage.Cycles + " " + show.Cycles.ToString();
					_sublabels[3].Text = show.Kcals.GetValueOrDefault() <= 0 ? "" : string.Format("{0} {1}", Localization.PreviewExercisesPage.Kcals, show.Kcals);
				}
				else if (show.Kind == Show.KindEnum.SetsReps)
				{
					// Sets-reps reuses Sessions and Cycles as the set and rep counts and shows
					// Notes under the Weight caption.
					_sublabels[0].Text = Localization.PreviewExercisesPage.Sets + " " + show.Sessions.ToString();
					_sublabels[1].Text = Localization.PreviewExercisesPage.Reps + " " + show.Cycles.ToString();
					_sublabels[2].Text = string.IsNullOrEmpty(show.Notes) ? "" : Localization.PreviewExercisesPage.Weight + " " + show.Notes;
					_sublabels[3].Text = show.Kcals.GetValueOrDefault() <= 0 ? "" : string.Format("{0} {1}", Localization.PreviewExercisesPage.Kcals, show.Kcals);
				}

				_codeLabel.Text = show.Code;

				foreach (var sublabel in _sublabels)
				{
					// Visibility follows the text, so blank slots drop out of the stack.
					sublabel.IsVisible = !string.IsNullOrWhiteSpace(sublabel.Text);
				}

				_codeLabel.IsVisible = !string.IsNullOrWhiteSpace(_codeLabel.Text);

				this._nameLabel.Text = show.Name;
				_image.SourceFromCache(show.ThumbnailUrl);
			}
		}

		/// <summary>
		/// Joins key and value with a space and adds four trailing spaces, or returns an empty
		/// string for a null or empty value; ("Sets", "3") gives "Sets 3    ".
		/// </summary>
		protected string CombineValues(string key, string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;
			else
				return key + " " + value + "    ";
		}
	}
}

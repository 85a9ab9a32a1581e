/*
 * Filters this page's workout list by tag names picked in a bottom toolbar with four tag rollers
 * (classes, duration, trainers, equipment) plus a starred toggle. SetupBottomBar wires the
 * toolbar. OnPageLoaded builds it, fills the roller options once from the loaded workouts' tags,
 * then runs ApplyFilter. ApplyFilter stores the matching view models and reports their count to
 * the toolbar. The list on screen is only replaced when the toolbar raises its completion event.
 */
using System.Collections.Generic;
using System.Linq;
using App.Platform.Controls;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Member.Base;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Pages.Workouts.TS1;
using Member.Base.Utils;
using Member.Base.ViewModels.Cells;
using Member.Base.ViewModels.Views;
using Member.Base.Views.Filter;
using Xamarin.Forms;

namespace Member.OblaTix.Pages.Workouts
{
    using static App.Platform.Utils.MoreEnumerable;

	/// <summary>
	/// Extends the shared workouts page with tag-based filtering; the workout data and the starred
	/// flag come from the base page.
	/// </summary>
	public class WorkoutsPage : Base.Pages.Workouts.TS1.WorkoutsPage
	{
		#region Properties

		List<RollerEntryItemValueViewModel> SelectedClasses { get; set; }
		List<RollerEntryItemValueViewModel> SelectedEquipment { get; set; }
		List<RollerEntryItemValueViewModel> SelectedDuration { get; set; }
		List<RollerEntryItemValueViewModel> SelectedTrainer { get; set; }

		#endregion

		#region Fields

		/// <summary>
		/// Result of the last ApplyFilter run; it stays null until a load finds workouts.
		/// </summary>
		List<WorkoutViewModel> _filteredWorkoutViewModels;
		/// <summary>
		/// Set once the roller options are built, so later loads keep the existing option lists.
		/// </summary>
		bool _initFilter;
		List<RollerEntryItemValueViewModel> _classTags { get; set; }
		List<RollerEntryItemValueViewModel> _durationTags { get; set; }
		List<RollerEntryItemValueViewModel> _trainerTags { get; set; }
		List<RollerEntryItemValueViewModel> _equipmentTags { get; set; }

		#endregion

		#region Private Methods

		protected override void SetupBottomBar()
		{
			// All four selections start empty, so ApplyFilter's Select calls have a list to read
			// before the user picks anything.
			SelectedEquipment = SelectedDuration = SelectedClasses = SelectedTrainer = new List<RollerEntryItemValueViewModel>();
			var bottomToolbar = Resolver.Resolve<FilterBottomToolbar>();
			// Each selection change calls the base ReloadContent, while FilteringCompleted swaps
			// in the filtered list.
			bottomToolbar.ChangedCallback += ReloadContent;
			bottomToolbar.Compleated += FilteringCompleted;
			// These lambdas read the tag field and the current selection each time they are
			// invoked, so values assigned later are picked up.
			bottomToolbar.WithValues<RollerEntryItemValueViewModel>(() => WithSelected(new RollerEntryItem<RollerEntryItemValueViewModel> { Title = TextResource.Classes, SortPosition = 0, SetItemsSource = _classTags, SetNamesSelector = OnNameSelector, SetUpadateAction = obj => { SelectedClasses = obj; } }, SelectedClasses), GetFilterItemView);
			bottomToolbar.WithValues<RollerEntryItemValueViewModel>(() => WithSelected(new RollerEntryItem<RollerEntryItemValueViewModel> { Title = TextResource.Duration, SortPosition = 1, SetItemsSource = _durationTags, SetNamesSelector = OnNameSelector, SetUpadateAction = obj => { SelectedDuration = obj; } }, SelectedDuration), GetFilterItemView);
			bottomToolbar.WithValues<RollerEntryItemValueViewModel>(() => WithSelected(new RollerEntryItem<RollerEntryItemValueViewModel> { Title = TextResource.Trainers, SortPosition = 2, SetItemsSource = _trainerTags, SetNamesSelector = OnNameSelector, SetUpadateAction = obj => { SelectedTrainer = obj; } }, SelectedTrainer), GetFilterItemView);
			bottomToolbar.WithValues<RollerEntryItemValueViewModel>(() => WithSelected(new RollerEntryItem<RollerEntryItemValueViewModel> { Title = TextResource.Equipment, SortPosition = 3, SetItemsSource = _equipmentTags, SetNamesSelector = OnNameSelector, SetUpadateAction = obj => { SelectedEquipment = obj; } }, SelectedEquipment), GetFilterItemView);
			// Only a first value of bool false clears the filter (null); anything else, including
			// an empty list, sets true.
			bottomToolbar.WithFavourite(() => new RollerEntryItem<object> { SortPosition = 4, SelectedValue = ShowStarred == true, SetUpadateAction = v => { ShowStarred = v.FirstOrDefault() as bool? == false ? null : true; } });
			BottomToolbar = bottomToolbar;
		}

		/// <summary>
		/// Copies the current selections into a fresh entry so a rebuilt roller shows earlier
		/// choices.
		/// </summary>
		static RollerEntryItem<RollerEntryItemValueViewModel> WithSelected(RollerEntryItem<RollerEntryItemValueViewModel> entry, List<RollerEntryItemValueViewModel> selected)
		{
			entry.SelectedValues.AddRange(selected);
			return entry;
		}

		/// <summary>
		/// Joins the chosen tag names for display, for example two tags give "Yoga, HIIT". Null or
		/// empty input gives an empty string.
		/// </summary>
		string OnNameSelector(List<object> objects)
		{
			var tagNames = objects?.Select(x => ViewModelHelper.GetModelFromObject<Brasalia.Core.Api.Models.Serialize.Tag.Index>(x)?.Name);
			if (tagNames?.Any() != true) return string.Empty;
			return string.Join(", ", tagNames);
		}

		View GetFilterItemView()
		{
			var label = new ExtendedLabel();
			label.SetStyleClass("WithValuesItemView");
			label.SetBinding(Label.TextProperty, $"{nameof(RollerEntryItemValueViewModel.Model)}.{nameof(Brasalia.Core.Api.Models.Serialize.Tag.Index.Name)}");
			// A relative basis of one half places two labels on each flex row.
			FlexLayout.SetBasis(label, new FlexBasis(.5f, true));
			return label;
		}

		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();
			((FilterBottomToolbar)BottomToolbar).Build();
			// With no workouts, the method stops before building options or filtering.
			if (Workouts?.Any() != true) return;
			void Init()
			{
				// Tags from every workout are merged and de-duplicated by name before each
				// category is picked out.
				var allTags = Workouts.SelectMany(x => x.Tags).DistinctBy(x => x.Name);
				var classes = TagsHelper.GetSpecificTagsByCategory(allTags, (long)TS1WorkoutCategoriesEnum.ClassType).DistinctBy(t => t.Name);
				var duration = TagsHelper.GetSpecificTagsByCategory(allTags, BaseConfig.WorkoutTags.DurationIds).DistinctBy(t => t.Name);
				var trainer = TagsHelper.GetSpecificTagsByCategory(allTags, BaseConfig.WorkoutTags.TrainerIds).DistinctBy(t => t.Name);
				var equipment = TagsHelper.GetSpecificTagsByCategory(allTags, BaseConfig.WorkoutTags.EquipmentIds).DistinctBy(t => t.Name);
				_classTags = classes.Select(x => new RollerEntryItemValueViewModel(x) { Name = x.Name }).ToList();
				_durationTags = duration.Select(x => new RollerEntryItemValueViewModel(x) { Name = x.Name }).ToList();
				_trainerTags = trainer.Select(x => new RollerEntryItemValueViewModel(x) { Name = x.Name }).ToList();
				_equipmentTags = equipment.Select(x => new RollerEntryItemValueViewModel(x) { Name = x.Name }).ToList();
				_initFilter = true;
			}
			if (!_initFilter) Init();
			ApplyFilter();
		}

		/// <summary>
		/// Has no effect until ApplyFilter has produced a list.
		/// </summary>
		void FilteringCompleted()
		{
			if (_filteredWorkoutViewModels != null)
				ItemsSource = _filteredWorkoutViewModels;
		}

		/// <summary>
		/// Inside one category any shared name matches, and every non-empty category must match.
		/// With Duration {30 min} and Trainers {A, B}, a workout tagged 30 min and B passes; one
		/// tagged only B fails.
		/// </summary>
		void ApplyFilter()
		{
			var selectedDuration = SelectedDuration.Select(x => x.Name).ToList();
			var selectedTrainer = SelectedTrainer.Select(x => x.Name).ToList();
			var selectedEquipment = SelectedEquipment.Select(x => x.Name).ToList();
			var selectedClasses = SelectedClasses.Select(x => x.Name).ToList();

			_filteredWorkoutViewModels = new List<WorkoutViewModel>();
			foreach (var item in WorkoutViewModels)
			{
				var workout = ViewModelHelper.GetModelFromObject<Index>(item);
				var tags = workout.Tags.Select(t => t.Name);
				var hasTags = (!selectedDuration.Any() || tags.Intersect(selectedDuration).Any())
				              && (!selectedTrainer.Any() || tags.Intersect(selectedTrainer).Any())
				              && (!selectedEquipment.Any() || tags.Intersect(selectedEquipment).Any())
				              && (!selectedClasses.Any() || tags.Intersect(selectedClasses).Any());
				// When starred-only is on, matching workouts are kept only if starred; null or
				// false keeps all matches.
				if (hasTags && ShowStarred == true)
				{
					if (workout.Starred)
					{
						_filteredWorkoutViewModels.Add(item);
					}
				} else if (hasTags)
				{
					_filteredWorkoutViewModels.Add(item);
				}
			}

			// Only the count is reported here; ItemsSource changes later in FilteringCompleted.
			BottomToolbar.Update(_filteredWorkoutViewModels.Count);
		}

		#endregion
	}
}

/*
 * Holds the behaviour shared by list cells. The view is built in the constructor, the binding
 * property names given by the list are stored, and each non-null binding context is forwarded to
 * OnModelUpdated. Optionally, the visual state groups that give the selected look are stripped.
 * BaseLayoutSpecs gathers the style class names the cells use, and each constant equals its own
 * member name.
 */
using Xamarin.Forms;

namespace App.Platform
{
    /// <summary>
    /// Base of the list cells: SetupUI builds the view when the cell is created, SetBindings keeps
    /// the property names the list passes, and each new non-null binding context reaches
    /// OnModelUpdated.
    /// </summary>
    public class CollectionViewCell : ContentView
    {
        /// <summary>
        /// This field stays null until SetBindings runs, and until then GetBindingName returns null
        /// for every index.
        /// </summary>
        private string[] _bindingNames;

        public CollectionViewCell()
        {
            // SetupUI is virtual and is called here, so an override runs before the derived
            // class's constructor body. Fields that body assigns are not yet set when SetupUI
            // runs.
            SetupUI();
        }

        /// <summary>
        /// Returns the same object as BindingContext, exposed to subclasses under this name.
        /// </summary>
        protected object Model => BindingContext;

        /// <summary>
        /// False drops the selected-state look the list template gives the cell.
        /// </summary>
        protected bool ShouldHighLight { get; set; } = true;

        protected virtual void SetupUI()
        {
        }

        /// <summary>
        /// The array reference is stored as given, and a later call replaces all earlier names.
        /// </summary>
        public virtual void SetBindings(params string[] propNameBindings)
        {
            _bindingNames = propNameBindings;
        }

        /// <summary>
        /// The name passed at this position to SetBindings, or null when none was.
        /// </summary>
        protected string GetBindingName(int index)
        {
            // An index past the end gives null. For example, with names {"Title", "Image"}, index
            // 1 gives "Image" and index 2 gives null.
            return _bindingNames != null && index < _bindingNames.Length ? _bindingNames[index] : null;
        }

        /// <summary>
        /// Called with the new context each time the context changes to a non-null value. The
        /// default implementation does nothing.
        /// </summary>
        protected virtual void OnModelUpdated(object model)
        {
        }

        protected View GetArrowImage()
        {
            // The image gets no source here; its look comes only from the ArrowImage style class.
            return new Image { StyleClass = new[] { "ArrowImage" } };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Clearing the context to null does not call OnModelUpdated, so a subclass keeps
            // showing the last model.
            if (BindingContext != null)
            {
                OnModelUpdated(BindingContext);
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The groups are cleared only if ShouldHighLight is already false when
            // VisualStateGroups is set. Setting ShouldHighLight to false afterwards leaves any
            // groups already applied in place.
            if (!ShouldHighLight && propertyName == VisualStateManager.VisualStateGroupsProperty.PropertyName
                && VisualStateManager.GetVisualStateGroups(this).Count > 0)
            {
                // Clearing the groups removes the selected state, so the cell no longer changes
                // its look when selected.
                VisualStateManager.GetVisualStateGroups(this).Clear();
            }
        }

        /// <summary>
        /// Style class names of the cells' parts.
        /// </summary>
        public static class BaseLayoutSpecs
        {
            /// <summary>
            /// Each value equals its member name through nameof, so renaming a constant also
            /// changes the style class string it matches.
            /// </summary>
            public const string BackgroundProgressBarLine = nameof(BackgroundProgressBarLine);
            public const string CollectionPreviewExerciseCellGrid = nameof(CollectionPreviewExerciseCellGrid);
            public const string CollectionPreviewExerciseCellImage = nameof(CollectionPreviewExerciseCellImage);
            public const string CollectionPreviewExerciseCellNameLabel = nameof(CollectionPreviewExerciseCellNameLabel);
            public const string CollectionTrainerCellContent = nameof(CollectionTrainerCellContent);
            public const string CollectionTrainerCellImage = nameof(CollectionTrainerCellImage);
            public const string CollectionTrainerCellTitle = nameof(CollectionTrainerCellTitle);
            public const string CollectionViewButtonStarred = nameof(CollectionViewButtonStarred);
            public const string CollectionViewButtonUnStarred = nameof(CollectionViewButtonUnStarred);
            public const string CollectionWorkoutCategoryCellContent = nameof(CollectionWorkoutCategoryCellContent);
            public const string CollectionWorkoutCategoryCellImage = nameof(CollectionWorkoutCategoryCellImage);
            public const string CollectionWorkoutCategoryCellLoadingLayout = nameof(CollectionWorkoutCategoryCellLoadingLayout);
            public const string CollectionWorkoutCellClockImage = nameof(CollectionWorkoutCellClockImage);
            public const string CollectionWorkoutCellClockLabel = nameof(CollectionWorkoutCellClockLabel);
            public const string CollectionWorkoutCellContent = nameof(CollectionWorkoutCellContent);
            public const string CollectionWorkoutCellImage = nameof(CollectionWorkoutCellImage);
            public const string CollectionWorkoutCellLoadingLayout = nameof(CollectionWorkoutCellLoadingLayout);
            public const string ContentProviderItemContent = nameof(ContentProviderItemContent);
            public const string ContentProviderItemImage = nameof(ContentProviderItemImage);
            public const string HeaderView = nameof(HeaderView);
            public const string HorizontalLine = nameof(HorizontalLine);
            public const string KindLabels = nameof(KindLabels);
            public const string ProgressBarLine = nameof(ProgressBarLine);
            public const string Separator = nameof(Separator);
            public const string TimeslotItemGrid = nameof(TimeslotItemGrid);
            public const string TimeslotItemLabel = nameof(TimeslotItemLabel);
            public const string TrainerActivityItemGrid = nameof(TrainerActivityItemGrid);
            public const string TrainerActivityItemLabel = nameof(TrainerActivityItemLabel);
            public const string TrainerFilterItemContent = nameof(TrainerFilterItemContent);
            public const string TrainerFilterItemImage = nameof(TrainerFilterItemImage);
            public const string TrainerFilterItemLabel = nameof(TrainerFilterItemLabel);
            public const string TransactionCellStackLayout = nameof(TransactionCellStackLayout);
            public const string TransactionCellStackLayoutLabel = nameof(TransactionCellStackLayoutLabel);
        }
    }
}

/*
 * Renders one exercise in a preview list: an optional section header, an image, the exercise name,
 * and a summary line beside an expand indicator. The cell works with a PreviewExerciseViewModel.
 * Header text and the expand tap command come from data bindings, while the name, image and
 * summary are set in OnModelUpdated from the Show that the view model wraps. The summary depends
 * on the Show's kind. It is built from localized captions and values joined through CombineValues,
 * with durations formatted as minutes and seconds.
 */
using System;
using System.Collections.Generic;
using App.Platform;
using App.Platform.CollectionItems;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.ViewModels.Cells;
using Member.Base.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.CollectionItems.TS1
{
    /// <summary>
    /// Subclasses the cell of the same name in Member.Base.CollectionItems, passing the
    /// Localization through its constructor, and builds its own layout in SetupUI.
    /// </summary>
    public class CollectionPreviewExerciseCell : CollectionItems.CollectionPreviewExerciseCell
    {
        protected Image ExerciseImage;

        protected Label NameLabel;

        protected ShowExpandView ExpandIndicator;

        protected Label KindLabels;


        /// <summary>
        /// Its text comes from a binding, while OnModelUpdated decides whether it is visible.
        /// </summary>
        protected CollectionTextHeader SectionTitle;

        public CollectionPreviewExerciseCell(Localization localization) : base(localization)
        {
        }

        protected override void SetupUI()
        {
            SectionTitle = new CollectionTextHeader();
            // Binds to the SectionTitle property of whatever binding context the cell receives,
            // rather than being set in OnModelUpdated.
            SectionTitle.Label.SetBinding(Label.TextProperty, nameof(PreviewExerciseViewModel.SectionTitle));

            NameLabel = new Label().WithStyleClass(BaseLayoutSpecs.CollectionPreviewExerciseCellNameLabel);
            ExerciseImage = new Image().WithStyleClass(BaseLayoutSpecs.CollectionPreviewExerciseCellImage);

            KindLabels = new Label().WithStyleClass(BaseLayoutSpecs.KindLabels);

            var showExpandViewTap = new TapGestureRecognizer();
            showExpandViewTap.SetBinding(TapGestureRecognizer.CommandProperty,
                nameof(PreviewExerciseViewModel.ExpandCommand));
            // The "." path passes the binding context object itself as the parameter to
            // ExpandCommand.
            showExpandViewTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            ExpandIndicator = new ShowExpandView(false);

            ExpandIndicator.GestureRecognizers.Add(showExpandViewTap);

            // Both children have no row or column, so they share cell 0,0 of this header grid.
            var mainGrid = new Grid
            {
                Children =
                {
                    KindLabels,
                    ExpandIndicator,
                }
            }.WithStyleClass(BaseLayoutSpecs.HeaderView);

            // Row 0 holds the image with the section header over it. Row 1 holds the name and row
            // 2 holds the summary-and-expand grid, all in column 0.
            ItemLayout = new Grid().WithStyleClass(BaseLayoutSpecs.CollectionPreviewExerciseCellGrid);
            ItemLayout.Children.Add(ExerciseImage);
            ItemLayout.Children.Add(SectionTitle);
            ItemLayout.Children.Add(NameLabel, 0, 1);
            ItemLayout.Children.Add(mainGrid, 0, 2);
            
            Content = ItemLayout;
        }

        protected override void OnModelUpdated(object model)
        {
            var previewExerciseViewModel = model as PreviewExerciseViewModel;
            if (previewExerciseViewModel != null)
            {
                // A null or empty title hides the header, so items without a section show no blank
                // header band.
                SectionTitle.IsVisible = !string.IsNullOrEmpty(previewExerciseViewModel.SectionTitle);

                // A view model whose Model is not a Show leaves the name, image and summary
                // unchanged.
                var show = previewExerciseViewModel.Model as Show;
                if (show != null)
                {
                    NameLabel.Text = show.Name;
                    ExerciseImage.SourceFromCache(show.ThumbnailUrl);
                    // Starts empty, so a kind not covered by the switch ends with an empty
                    // summary.
                    var kindLabel = string.Empty;
                    switch (show.Kind)
                    {
                        case Show.KindEnum.Time:
                            kindLabel +=
                                CombineValues(Localization.PreviewExercisesPage.WorkTime,
                                    TimeSpan.FromSeconds(show.Work).ToString("mm\\:ss", Localization.Culture));
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Kcals,
                                show.Kcals.GetValueOrDefault() > 0 ? show.Kcals.ToString() : "");
                            break;

                        case Show.KindEnum.Tabata:
                            kindLabel +=
                                CombineValues(Localization.PreviewExercisesPage.PrepTime,
                                    TimeSpan.FromSeconds(show.Prepare).ToString("mm\\:ss", Localization.Culture));
                            kindLabel +=
                                CombineValues(Localization.PreviewExercisesPage.WorkTime,
                                    TimeSpan.FromSeconds(show.Work).ToString("mm\\:ss", Localization.Culture));
                            kindLabel +=
                                CombineValues(Localization.PreviewExercisesPage.RestTime,
                                    TimeSpan.FromSeconds(show.Rest).ToString("mm\\:ss", Localization.Culture));
                            // Tabata shows Sessions and Cycles here. The SetsReps case below reads
                            // the same two fields and labels them Sets and Reps.
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Sessions,
                                show.Sessions.ToString());
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Cycles,
                                show.Cycles.ToString());
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Kcals,
                                show.Kcals.GetValueOrDefault() > 0 ? show.Kcals.ToString() : "");
                            break;

                        case Show.KindEnum.SetsReps:
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Sets,
                                show.Sessions.ToString());
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Reps,
                                show.Cycles.ToString());
                            // The weight is taken from the free-text Notes field as it is.
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Weight, show.Notes);
                            kindLabel += CombineValues(Localization.PreviewExercisesPage.Kcals,
                                show.Kcals.GetValueOrDefault() > 0 ? show.Kcals.ToString() : "");
                            break;
                    }

                    KindLabels.Text = kindLabel;
                }
            }
        }
    }
}

/*
 * A header cell whose label shows the text of a StringElementViewModel's Model, or the model
 * itself when it is a plain string.
 */
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
    [Provides(typeof(CollectionTextHeader))]
    public class CollectionTextHeader : CollectionViewCell
    {
        public Label Label { get; set; }

        protected override void SetupUI()
        {
            Label = new Label
            {
                Padding = new Thickness(10, 0)
            };
            Label.SetStyleClass("TextHeaderStackLayoutLabel");
            Content = Label;
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);
            
            if (model is StringElementViewModel stringModel)
            {
                Label.Text = stringModel.Model;
            }

            // For any other model type the label keeps its previous text.
            if (model is string strText)
            {
                Label.Text = strText;
            }
        }
    }
}

/*
 * Wraps a model object in a bindable view model, either untyped and settable or typed and fixed at
 * construction, with a string specialisation of the typed form.
 */
using App.Platform.ViewModels.Base;

namespace App.Platform.ViewModels
{
    public class ElementViewModel : ExtendedBindableObject
    {
        /// <summary>
        /// Can be replaced after construction, unlike the generic variant's model; assigning it
        /// raises no property notification.
        /// </summary>
        public object Model { get; set; }
        
        public ElementViewModel()
        {
            
        }
        
        public ElementViewModel(object model)
        {
            Model = model;
        }
    }
    
    public class ElementViewModel<TModel> : ExtendedBindableObject
    {
        public TModel Model { get; }
        
        public ElementViewModel(TModel model)
        {
            Model = model;
        }
    }

    public class StringElementViewModel : ElementViewModel<string>
    {
        public StringElementViewModel(string model) : base(model)
        {
        }
    }
}

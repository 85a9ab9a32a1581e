using Xamarin.Forms;

namespace App.Platform.Effects
{
    /// <summary>
    /// Attaches one replaceable effect to an element: setting a new one removes the previous one,
    /// and null removes it.
    /// </summary>
    public static class EffectLayout
    {
        public static readonly BindableProperty CustomEffectProperty =
            BindableProperty.CreateAttached("CustomEffect", typeof(Effect), typeof(EffectLayout), null, propertyChanged: OnCustomEffectChanged);

        public static void SetCustomEffect(BindableObject element, Effect effect)
        {
            element.SetValue(CustomEffectProperty, effect);
        }

        private static void OnCustomEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var effects = ((Element)bindable).Effects;
            if (oldValue is Effect oldEffect)
            {
                effects.Remove(oldEffect);
            }

            if (newValue is Effect newEffect)
            {
                effects.Add(newEffect);
            }
        }
    }
}

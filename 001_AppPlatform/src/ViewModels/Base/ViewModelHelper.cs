/*
 * Pulls the underlying model out of element view models, returning null instead of throwing when
 * the model is missing or of another type.
 */
using System;

namespace App.Platform.ViewModels.Base
{
    public static class ViewModelHelper
    {
        public static T GetModel<T>(this ElementViewModel<object> vm) where T : class
        {
            try
            {
                // A Model of another type makes the cast throw InvalidCastException, which is
                // caught so the caller gets null.
                return (T) vm.Model;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        
        public static T GetModel<T>(this ElementViewModel vm) where T : class
        {
            try
            {
                return (T) vm.Model;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public static T GetModelFromObject<T>(this object model) where T : class
        {
            try
            {
                // The typed view model is checked first, so its Model needs no cast. The untyped
                // form goes through GetModel<T>, and any other object yields null.
                if (model is ElementViewModel<T> vmT)
                {
                    return vmT.Model;
                }

                if (model is ElementViewModel vm)
                {
                    return vm.GetModel<T>();
                }
            }
            catch (Exception e)
            {
                
            }

            return null;
        }
        
        /// <summary>
        /// Unlike the generic forms, this returns the argument itself when it is not an
        /// ElementViewModel, so plain models pass through.
        /// </summary>
        public static object GetModel(object model)
        {
            try
            {
                if (model is ElementViewModel vm)
                {
                    return vm.Model;
                }
            }
            catch (Exception e)
            {
                
            }

            return model;
        }

    }
}

/*
 * Type description provider that makes the component model reflect and create TBase wherever
 * TAbstract is requested, so a designer can instantiate a form whose base class is abstract.
 * Requests for any other type go to the provider already registered for TAbstract.
 */
using System;
using System.ComponentModel;

namespace ModifyChannelsEffect
{
    public class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
        where TBase : class, new()
    {
        public AbstractControlDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(TAbstract)))
        {
        }

        public override Type GetReflectionType(Type objectType, Object instance)
        {
            if (objectType == typeof(TAbstract))
            {
                return (typeof(TBase));
            }
            return base.GetReflectionType(objectType, instance);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            if (objectType == typeof(TAbstract))
            {
                objectType = typeof(TBase);
            }
            return base.CreateInstance(provider, objectType, argTypes, args);
        }
    }
}

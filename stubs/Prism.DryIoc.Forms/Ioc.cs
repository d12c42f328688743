// Stand-in for Prism.Ioc (DryIoc behind Prism): a small container that builds classes through
// their constructors, and the registry the app's RegisterTypes fills.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry RegisterInstance<TFrom>(TFrom instance);

        IContainerRegistry RegisterForNavigation<TView>(string name = null);

        object Resolve(Type type);

        Type GetNavigationType(string name);
    }

    public static class ContainerLocator
    {
        public static IContainerRegistry Container { get; internal set; }
    }

    public class Container : IContainerRegistry
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<string, Type> _navigation = new Dictionary<string, Type>();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            _factories[typeof(TFrom)] = () => Build(typeof(TTo));
            return this;
        }

        public IContainerRegistry RegisterInstance<TFrom>(TFrom instance)
        {
            _factories[typeof(TFrom)] = () => instance;
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView>(string name = null)
        {
            _navigation[name ?? typeof(TView).Name] = typeof(TView);
            return this;
        }

        public Type GetNavigationType(string name) =>
            _navigation.TryGetValue(name, out Type type) ? type : throw new InvalidOperationException($"No page is registered as '{name}'.");

        public object Resolve(Type type) => _factories.TryGetValue(type, out Func<object> factory) ? factory() : Build(type);

        /// <summary>
        /// Uses the longest constructor whose parameters are all registered.
        /// </summary>
        private object Build(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .First(c => c.GetParameters().All(p => _factories.ContainsKey(p.ParameterType)));
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}

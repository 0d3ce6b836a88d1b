/*
 * Singleton wrapper around an Autofac ContainerBuilder. The constructor registers the default
 * services, Register adds more, and Build creates the container that Resolve reads from.
 */
using Autofac;
using Places.Services.Places;
using Places.Services.Location;
using Places.Services.Suggestion;
using Places.Services.Authentication;
using Places.Services.Dialog;
using System;

namespace Places.ViewModels.Base
{
    public class Locator
    {
        private IContainer _container;
        private static readonly Locator _instance = new Locator();
        public static Locator Instance
        {
            get { return _instance; }
        }
        private ContainerBuilder _containerBuilder;
        public Locator()
        {
            _containerBuilder = new ContainerBuilder();
            // Types without SingleInstance get a new instance on each Resolve.
            _containerBuilder.RegisterType<FakePlaceService>().As<IPlaceService>();
            _containerBuilder.RegisterType<LocationService>().As<ILocationService>();
            // One shared SuggestionService is returned for every resolve once the container is
            // built.
            _containerBuilder.RegisterType<SuggestionService>().As<ISuggestionService>().SingleInstance();
            _containerBuilder.RegisterType<AuthenticationService>().As<IAuthenticationService>();
            _containerBuilder.RegisterType<DialogService>().As<IDialogService>();
        }

        public T Resolve<T>()
        {
            // Needs Build to have run first, because _container stays null until then.
            return _container.Resolve<T>();
        }
        public object Resolve(Type type)
        {
            return _container.Resolve(type);
        }

        public void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            // Registrations made after Build are not part of the already built container.
            _containerBuilder.RegisterType<TImplementation>().As<TInterface>();
        }

        public void Register<T>() where T : class
        {
            _containerBuilder.RegisterType<T>();
        }
        public void Build()
        {
            _container = _containerBuilder.Build();
        }
    }
}

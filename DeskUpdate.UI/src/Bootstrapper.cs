/*
 * Starts the Caliburn.Micro application. Initialize has Caliburn call Configure, which builds a
 * MEF container from every assembly in AssemblySource; the constructor then sets the WPF language
 * of all elements to the current culture. Caliburn resolves view models and services through
 * GetInstance and GetAllInstances, which look up exports by contract name in that container, so
 * both depend on Configure having run. At startup, LauncherViewModel becomes the root window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Caliburn.Micro;
using DeskUpdate.UI.ViewModels.Launcher;

namespace DeskUpdate.UI
{
	/// <summary>
	///     Bootstrapper
	/// </summary>
	public class Bootstrapper : BootstrapperBase
	{
		private CompositionContainer container;

		/// <summary>
		///     Constructor
		/// </summary>
		public Bootstrapper()
			: base(useApplication: true)
		{
            Initialize();

			CultureInfo culture = null;

			if (culture != null)
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
			}

			// WPF elements otherwise format bound values as en-US. Overriding the Language
			// metadata once for FrameworkElement makes bound numbers follow the machine culture,
			// so 1.5 shows as 1,5 under de-DE.
			FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
				new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name)));
		}

		/// <summary>
		///     OnStartup
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		protected override void OnStartup(object sender, StartupEventArgs e)
		{
			DisplayRootViewFor<LauncherViewModel>();
		}

		/// <summary>
		///     Configure
		/// </summary>
		protected override void Configure()
		{
			container = new CompositionContainer(new AggregateCatalog(AssemblySource.Instance.Select(x => new AssemblyCatalog(x)).OfType<ComposablePartCatalog>()));

			var batch = new CompositionBatch();

			// These instances are added once, so every import gets the same window manager and
			// event aggregator. The container also exports itself so parts can import it.
			batch.AddExportedValue<IWindowManager>(new WindowManager());
			batch.AddExportedValue<IEventAggregator>(new EventAggregator());
			batch.AddExportedValue(container);

			container.Compose(batch);
		}

		/// <summary>
		///     GetInstance
		/// </summary>
		/// <param name="serviceType">Service type</param>
		/// <param name="key">Key</param>
		/// <returns>Service instance</returns>
		protected override object GetInstance(Type serviceType, string key)
		{
			// An explicit key wins over the type. Otherwise the type's MEF contract name is used,
			// which for IWindowManager is its full type name.
			string contract = string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(serviceType) : key;
			var exports = container.GetExportedValues<object>(contract);

			// When several parts export a contract, the first one found is returned; when none do,
			// an exception is thrown.
			if (exports.Count() > 0) return exports.First();

			throw new Exception(string.Format("Could not locate any instances of contract {0}.", contract));
		}

		/// <summary>
		///     GetAllInstances
		/// </summary>
		/// <param name="serviceType">Service type</param>
		/// <returns>Service instances</returns>
		protected override IEnumerable<object> GetAllInstances(Type serviceType)
		{
			return container.GetExportedValues<object>(AttributedModelServices.GetContractName(serviceType));
		}
	}
}

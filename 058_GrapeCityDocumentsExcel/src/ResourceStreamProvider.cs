/*
 * Serves named streams from resources embedded in this assembly; its static constructor installs
 * an instance as StreamProvider.Current.
 */
namespace GrapeCity.Documents.Excel
{
	internal class ResourceStreamProvider : StreamProvider
	{
		static ResourceStreamProvider()
		{
			StreamProvider.Current = new ResourceStreamProvider();
		}

		private ResourceStreamProvider()
		{
		}

		/// <summary>
		/// The body is empty: calling it makes the static constructor run first, and NoInlining
		/// keeps the call from being optimised away.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void EnsureInitialized()
		{
		}

		/// <summary>
		/// GetManifestResourceStream returns null when no resource has that name.
		/// </summary>
		public override System.IO.Stream OpenStream(string name)
		{
			return typeof(ResourceStreamProvider).Assembly.GetManifestResourceStream(name);
		}
	}
}

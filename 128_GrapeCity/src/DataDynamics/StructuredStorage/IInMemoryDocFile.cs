using System;

namespace DataDynamics.StructuredStorage
{

	#region IInMemoryDocFile interface definition

	/// <summary>
	/// Interfaz para una implementación de un compound document en cache
	/// </summary>
	internal interface IInMemoryDocFile : IDisposable
		{
		/// <summary>
		/// Cerrar el documento compuesto, liberando todos los recursos asociados
		/// </summary>
		void Close();
		/// <summary>
		/// Crear un stream nuevo dentro del documento compuesto que la clase maneja 
		/// </summary>
		/// <param name="streamName">Nombre del stream</param>
		/// <returns>Devuelve un StreamViewOfIStream para el nuevo stream</returns>
		StreamViewOfIStream CreateStream(string streamName);

		/// <summary>
		/// Crear un stream nuevo dentro del documento compuesto que la clase maneja 
		/// </summary>
		/// <param name="grfMode">Modo</param>
		/// <param name="pwcsName">Nombre del stream</param>
		/// <param name="reserved1">reserved1 (ver Api ole32)</param>
		/// <param name="reserved2">reserved2 (ver Api ole32)</param>
		/// <returns>Devuelve un IStream para el nuevo stream</returns>
		System.Runtime.InteropServices.ComTypes.IStream CreateIStream(string pwcsName, STGM grfMode, int reserved1, int reserved2);

		/// <summary>
		/// Crear un stream nuevo dentro del documento compuesto que la clase maneja 
		/// </summary>
		/// <param name="grfMode">Modo</param>
		/// <param name="pwcsName">Nombre del stream</param>
		/// <param name="reserved1">reserved1 (ver Api ole32)</param>
		/// <param name="reserved2">reserved2 (ver Api ole32)</param>
		/// <returns>Devuelve un IStogare para el nuevo stream</returns>
		IStorage CreateStorage(string pwcsName, STGM grfMode, int reserved1, int reserved2);

		/// <summary>
		/// Obtener una referencia a los bytes que representan el documento compuesto
		/// Advertencia: Todas las implementaciones que se obtengan del documento compuesto serán invalidadas
		/// </summary>
		/// <returns>Array de bytes</returns>
		byte[] GetDocFileBytes();
	}
	#endregion
}

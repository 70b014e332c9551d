namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	/// <summary>
	/// Represents report resource.
	/// </summary>
	internal sealed class ReportResource : IReportResource
	{
		private string _name = string.Empty;
		private string _path = string.Empty;

		public ReportResource(string name, string path)
		{
			_name = name;
			_path = path;
		}

        /// <summary>
        /// Gets the name of the resource.
        /// For example, for the report resource "SomeImage.png" the Name is "SomeImage".
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the path of the resource.
        /// For example, for the report resource at the path "C:/SomeImage.png" the Path is "C:/SomeImage.png".
        /// </summary>
        public string Path
        {
            get { return _path; }
        }
	}
}

/*
 * Creates, removes and edits IIS 6 websites, virtual directories and application pools by working
 * on the ADSI metabase under the W3SVC service through DirectoryEntry objects. Each public action
 * runs inside try/catch, passes any exception to the supplied logger and returns a Windows
 * Installer ActionResult instead of throwing. Lookups build on each other: a site is found by its
 * ServerComment, then its Root virtual directory under it, then a named virtual directory under
 * Root. The create actions get or create the pool first, so AppPoolId can be set to its name, and
 * the remove actions delete the entry and then the pool. Sites and BusyPorts read ServerBindings
 * strings of the form address:port:header.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
	internal class Iis6SiteProvider : ISiteProvider
	{
		private const string AppPoolSchemaName = "IIsApplicationPool";
		private const string VirtualDirectorySchemaName = "IIsWebVirtualDir";
		private const string WebsiteSchemaName = "IIsWebServer";
		private const string IisServicePath = "IIS://localhost/W3SVC";

		private const string AppPoolsPath = "IIS://localhost/W3SVC/AppPools";
		private const string SiteRootDirName = "Root";

		public ActionResult CreateSite(Action<string> logger, string siteName, string sitePort, string siteRoot,
			string appPoolName, string account, string password, bool runtime4)
		{
			try
			{
				var appPoolPath = CreateAppPool(appPoolName, account, password);

				var iis = new DirectoryEntry(IisServicePath);

				// The new site id is one more than the largest numeric name among existing
				// IIsWebServer children, so sites 1 and 3 give "4". With no site present, Max
				// throws and the catch returns Failure.
				var siteIndex = iis.Children.Cast<DirectoryEntry>()
						.Where(site => site.SchemaClassName.ToLower() == WebsiteSchemaName.ToLower())
						.Select(site => int.Parse(site.Name))
						.Max();
				var siteIdx = (siteIndex + 1).ToString();
				var newSite = iis.Children.Add(siteIdx, WebsiteSchemaName);
				newSite.Properties["ServerComment"][0] = siteName;
				// ":8080:" leaves the address and host header empty. Sites and BusyPorts split
				// this same colon form.
				newSite.Properties["ServerBindings"].Value = string.Format(":{0}:", sitePort);
				// Commits the site before Root is added beneath it.
				newSite.CommitChanges();

				var rootVd = (DirectoryEntry) newSite.Children.Add(SiteRootDirName, VirtualDirectorySchemaName);
				rootVd.Properties["Path"][0] = siteRoot;
				// The value is the pool name from CreateAppPool, whether that pool already existed
				// or was just made.
				rootVd.Properties["AppPoolId"].Value = appPoolPath;
				rootVd.Properties["AccessRead"][0] = true;
				rootVd.Properties["AccessScript"][0] = true;
				rootVd.Properties["AccessExecute"][0] = true;
				rootVd.Properties["DefaultDoc"].Value = "Default.aspx,default.html,index.html";
				rootVd.CommitChanges();
				// Marks Root as an application. The friendly name is set afterwards, so a second
				// commit follows.
				rootVd.Invoke("AppCreate", true);
				rootVd.InvokeSet("AppFriendlyName", "Default Application");
				rootVd.CommitChanges();

				newSite.CommitChanges();
				iis.CommitChanges();
				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				logger(string.Format("CreateSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Returns NotExecuted both when the site is missing and when an exception occurs, whereas
		/// the create actions return Failure on an exception.
		/// </summary>
		public ActionResult RemoveSite(Action<string> logger, string siteName, string appPoolName)
		{
			// remove site
			try
			{
				var site = GetSiteByName(siteName);

				var iis = new DirectoryEntry(IisServicePath);

				if (site == null)
				{
					logger(string.Format("WARNING: Unable to find site with name '{0}'", siteName));
					return ActionResult.NotExecuted;
				}

				iis.Children.Remove(site);

				// Runs only after the site entry has been removed. If no pool has this name,
				// nothing happens.
				RemoveAppPool(appPoolName);

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				logger(string.Format("RemoveSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
				return ActionResult.NotExecuted;
			}
		}

		public ActionResult CreateVirtualDirectory(Action<string> logger, string siteName, string vdirName,
			string siteRoot, string appPoolName, string account, string password, bool runtime4)
		{
			try
			{
				var iis = new DirectoryEntry(IisServicePath);

				var siteRootDir = GetRootDir(siteName);

				if (siteRootDir == null)
				{
					logger(string.Format("WARNING: Unable to find site root with name '{0}'", siteName));
					return ActionResult.NotExecuted;
				}

				// The pool is created only after the site root has been found, so an unknown site
				// leaves no new pool behind.
				var appPoolPath = CreateAppPool(appPoolName, account, password);

				var newDir = (DirectoryEntry) siteRootDir.Children.Add(vdirName, VirtualDirectorySchemaName);

				newDir.Properties["Path"][0] = siteRoot;
				newDir.Properties["AppPoolId"].Value = appPoolPath;
				newDir.Properties["AppFriendlyName"][0] = vdirName;
				newDir.Properties["AccessRead"][0] = true;
				newDir.Properties["AccessScript"][0] = true;
				newDir.Properties["AccessExecute"][0] = true;
				newDir.Properties["DefaultDoc"].Value = "Default.aspx,default.html,index.html";
				newDir.Properties["AppIsolated"][0] = "1";
				var siteAddress = "/LM" + siteRootDir.Path.Substring(siteRootDir.Path.IndexOf("/", "IIS://".Length));
				newDir.Properties["AppRoot"][0] = siteAddress;
				newDir.CommitChanges();

				newDir.Invoke("AppCreate", 1);

				iis.CommitChanges();

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				logger(string.Format("CreateVirtualDirectory action encountered an error. Details:{0} {1}", Environment.NewLine,
					ex));
				return ActionResult.Failure;
			}
		}

		public ActionResult RemoveVirtualDirectory(Action<string> logger, string siteName, string vdirName, string appPoolName)
		{
			// remove virtual directory
			try
			{
				var siteRootVd = GetRootDir(siteName);

				// GetVirtualDir looks up the root again itself. A non-null result means the root
				// was found, so siteRootVd is not null at the Remove call.
				var vd = GetVirtualDir(siteName, vdirName);

				if (vd == null)
				{
					logger(string.Format("WARNING: Unable to find virtual directory with name '{0}' at site '{1}'", vdirName,
						siteName));
					return ActionResult.NotExecuted;
				}

				siteRootVd.Children.Remove(vd);

				RemoveAppPool(appPoolName);

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				logger(string.Format("RemoveVirtualDirectory action encountered an error. Details:{0} {1}", Environment.NewLine,
					ex));
				return ActionResult.NotExecuted;
			}
		}

		public ActionResult ChangeSitePath(Action<string> logger, string siteName, string path)
		{
			try
			{
				// For an unknown site, GetRootDir returns null, and the next line throws. The
				// catch turns that into Failure.
				var siteRootVd = GetRootDir(siteName);

				siteRootVd.Properties["Path"][0] = path;
				siteRootVd.CommitChanges();

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				logger(string.Format("ChangeSitePath action encountered an error. Details:{0} {1}", Environment.NewLine,
					ex));
				return ActionResult.Failure;
			}
		}

		public ActionResult ChangeVdirPath(Action<string> logger, string siteName, string vdirName, string path)
		{
			try
			{
				// A missing site or directory gives null here, and the next line throws, which
				// ends in Failure.
				var vd = GetVirtualDir(siteName, vdirName);

				vd.Properties["Path"][0] = path;
				vd.CommitChanges();

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				logger(string.Format("ChangeVdirPath action encountered an error. Details:{0} {1}", Environment.NewLine,
					ex));
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Compares ServerComment to siteName with case-sensitive equality, returns the first
		/// matching site, or null if none matches.
		/// </summary>
		private static DirectoryEntry GetSiteByName(string siteName)
		{
			var iis = new DirectoryEntry(IisServicePath);

			var container =
				iis.Children.Cast<DirectoryEntry>()
					.Where(site => site.SchemaClassName.ToLower() == WebsiteSchemaName.ToLower())
					.Select(site => new {site, name = site.Properties["ServerComment"][0].ToString()})
					.Where(a => siteName == a.name)
					.Select(a => a.site)
					.FirstOrDefault();

			return container;
		}

		private static DirectoryEntry GetVirtualDir(string siteName, string dirName)
		{
			var siteRootDir = GetRootDir(siteName);
			// Returns null when the site or its Root is missing, so callers check only one result.
			return siteRootDir != null ? GetVirtualDir(dirName, siteRootDir) : null;
		}

		private static DirectoryEntry GetRootDir(string siteName)
		{
			var site = GetSiteByName(siteName);
			return site != null ? GetVirtualDir(SiteRootDirName, site) : null;
		}

		/// <summary>
		/// Both the schema class and the entry name are matched without regard to case.
		/// </summary>
		private static DirectoryEntry GetVirtualDir(string dirName, DirectoryEntry parent)
		{
			return parent.Children.Cast<DirectoryEntry>().Where(rootVdir => rootVdir.SchemaClassName.Equals(VirtualDirectorySchemaName, StringComparison.InvariantCultureIgnoreCase)
					&& rootVdir.Name.Equals(dirName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
		}

		/// <summary>
		/// Returns the name at once if a pool with exactly this name exists, leaving its identity
		/// and account unchanged. Only a new pool gets the account and password.
		/// </summary>
		private static string CreateAppPool(string appPoolName, string account, string password)
		{
			var pools = new DirectoryEntry(AppPoolsPath);

			// Search for existing app pools
			foreach (var appPool in pools.Children.Cast<DirectoryEntry>().Where(appPool => appPool.Name == appPoolName))
			{
				return appPool.Name;
			}

			// Create new one if not found
			var newPool = (DirectoryEntry) pools.Children.Add(appPoolName, AppPoolSchemaName);
			newPool.InvokeSet("AppPoolIdentityType", 3); // Specifies that the pool will run by custom user.
			newPool.InvokeSet("WAMUserName", account);
			newPool.InvokeSet("WAMUserPass", password);
			newPool.Invoke("SetInfo", null);
			newPool.CommitChanges();

			return newPool.Name;
		}

		/// <summary>
		/// Keeps the last pool whose name equals appPoolName and removes it. If none matches, the
		/// method does nothing.
		/// </summary>
		private static void RemoveAppPool(string appPoolName)
		{
			var appPools = new DirectoryEntry(AppPoolsPath);

			DirectoryEntry poolToRemove = null;
			// Search for existing app pool
			foreach (var pool in appPools.Children.Cast<DirectoryEntry>().Where(pool => pool.Name == appPoolName))
			{
				poolToRemove = pool;
			}
			if (poolToRemove != null)
			{
				appPools.Children.Remove(poolToRemove);
			}
		}

		/// <summary>
		/// Builds one IisSite per website. Only the first binding is used, and sites without
		/// bindings are skipped.
		/// </summary>
		public IList<IisSite> Sites
		{
			get
			{
				var sites = new List<IisSite>();

				var iis = new DirectoryEntry(IisServicePath);

				foreach (
					var siteEntry in
						iis.Children.Cast<DirectoryEntry>()
							.Where(site => site.SchemaClassName.ToLower() == WebsiteSchemaName.ToLower()))
				{
					var siteName = siteEntry.Properties["ServerComment"].Value;
					var bindings = GetBindings(siteEntry.Properties["ServerBindings"].Value);
					if (bindings.Count == 0)
					{
						continue;
					}
					var binding = bindings[0];

					var id = int.Parse(siteEntry.Name);
					var bindingSplit = binding.Split(':');
					var bindingAddress = bindingSplit[0];
					var bindingPort = bindingSplit[1];
					var bindingHeader = bindingSplit[2];
					// Reads the physical path of the Root directory under the site's numeric id.
					var rootDir = new DirectoryEntry(string.Format("{0}/{1}/Root", IisServicePath, id));
					string rootPath = rootDir.Properties["Path"].Value.ToString();

					var site = new IisSite
					{
						Id = id,
						Name = (string) siteName,
						Address = bindingAddress,
						Port = int.Parse(bindingPort),
						Header = bindingHeader,
						RootPhysicalPath = rootPath
					};
					sites.Add(site);
				}

				return sites;
			}
		}

		public IList<int> BusyPorts
		{
			get
			{
				var busyPorts = new List<int>();
				var iis = new DirectoryEntry(IisServicePath);

				foreach (var siteEntry in iis.Children.Cast<DirectoryEntry>().Where(site => site.SchemaClassName.ToLower() == WebsiteSchemaName.ToLower()))
				{
					var bindings = GetBindings(siteEntry.Properties["ServerBindings"].Value);
					busyPorts.AddRange(bindings.Select(binding => Convert.ToInt32(binding.Split(':')[1])));
				}
				return busyPorts;
			}
		}

		/// <summary>
		/// ServerBindings is read either as a single string or as an object array, and both are
		/// turned into a list. Null or any other type gives an empty list.
		/// </summary>
		private static IList<string> GetBindings(object binding)
		{
			var result = new List<string>();
			if (binding == null) 
				return result;
			if (binding is string) result.Add((string)binding);
			if (binding is object[])
			{
				var objBindings = binding as object[];
				result.AddRange(objBindings.Cast<string>());
			}
			return result;
		}
	}
}

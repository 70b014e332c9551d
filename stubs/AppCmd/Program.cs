// Stand-in for appcmd.exe, IIS 7's command line tool, which the setup's site actions (005_Custom,
// IisSiteProvider) run as "/xml /config:* VERB ITEM args". IIS is not on these machines: the sites,
// applications and application pools are kept in sites.xml beside this program, in the shape that
// "appcmd /xml /config:* list" prints them (SITE, APP and APPPOOL elements under <appcmd>).
// Verbs: LIST, ADD, SET (an application's pool) and DELETE of SITE, APP and APPPOOL. Errors are
// printed as <ERROR message="..."/> with exit code 1, as appcmd does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AppCmd
{
    static class Program
    {
        static int Main(string[] args)
        {
            var store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sites.xml");
            var doc = File.Exists(store) ? XDocument.Load(store) : new XDocument(new XElement("appcmd"));
            var words = args.Where(a => !a.StartsWith("/")).ToList();
            var options = args.Where(a => a.StartsWith("/") && a.Contains(":") && !a.StartsWith("/config:")).ToDictionary(a => a.Substring(1, a.IndexOf(':') - 1), a => a.Substring(a.IndexOf(':') + 1), StringComparer.OrdinalIgnoreCase);
            if (words.Count < 2)
                return Error("Unknown command.");
            string verb = words[0].ToUpperInvariant(), item = words[1].ToUpperInvariant(), id = words.Count > 2 ? words[2] : null;
            var root = doc.Root;
            Func<string, IEnumerable<XElement>> find = name => root.Elements(item).Where(e => name == null || (string)e.Attribute(item + ".NAME") == name);
            var output = new XElement("appcmd");
            switch (verb + " " + item)
            {
                case "LIST SITE":
                case "LIST APP":
                case "LIST APPPOOL":
                    output.Add(find(id));
                    break;
                case "ADD SITE":
                {
                    var name = options["name"];
                    if (find(name).Any())
                        return Error("Cannot add duplicate site \"" + name + "\".");
                    var siteId = root.Elements("SITE").Select(s => (long)s.Attribute("SITE.ID")).DefaultIfEmpty(0).Max() + 1;
                    var binding = options["bindings"].Split(new[] { '/' }, 2);
                    root.Add(new XElement("SITE", new XAttribute("SITE.NAME", name), new XAttribute("SITE.ID", siteId), new XAttribute("bindings", options["bindings"]), new XAttribute("state", "Started"),
                        new XElement("site", new XAttribute("name", name), new XAttribute("id", siteId),
                            new XElement("bindings", new XElement("binding", new XAttribute("protocol", binding[0]), new XAttribute("bindingInformation", binding[1]))),
                            Application("/", "", options["physicalPath"]))),
                        new XElement("APP", new XAttribute("APP.NAME", name + "/"), new XAttribute("APPPOOL.NAME", ""), new XAttribute("SITE.NAME", name), new XAttribute("path", "/")));
                    break;
                }
                case "ADD APP":
                {
                    var site = root.Elements("SITE").FirstOrDefault(s => (string)s.Attribute("SITE.NAME") == options["site.name"]);
                    if (site == null)
                        return Error("Cannot find SITE object with identifier \"" + options["site.name"] + "\".");
                    string path = options["path"], pool;
                    options.TryGetValue("applicationPool", out pool);
                    site.Element("site").Add(Application(path, pool ?? "", options["physicalPath"]));
                    root.Add(new XElement("APP", new XAttribute("APP.NAME", options["site.name"] + path), new XAttribute("APPPOOL.NAME", pool ?? ""), new XAttribute("SITE.NAME", options["site.name"]), new XAttribute("path", path)));
                    break;
                }
                case "ADD APPPOOL":
                {
                    var name = options["name"];
                    if (find(name).Any())
                        return Error("Cannot add duplicate application pool \"" + name + "\".");
                    root.Add(new XElement("APPPOOL", new XAttribute("APPPOOL.NAME", name),
                        new XElement("add", options.Where(o => !o.Key.EndsWith("password", StringComparison.OrdinalIgnoreCase)).Select(o => new XAttribute(o.Key, o.Value)))));
                    break;
                }
                case "SET APP":
                {
                    var app = find(id).FirstOrDefault();
                    string pool;
                    if (app == null)
                        return Error("Cannot find APP object with identifier \"" + id + "\".");
                    if (!options.TryGetValue("applicationPool", out pool))
                        return Error("Only an application's pool is set here.");
                    app.SetAttributeValue("APPPOOL.NAME", pool);
                    SiteApplication(root, app).SetAttributeValue("applicationPool", pool);
                    break;
                }
                case "DELETE SITE":
                case "DELETE APP":
                case "DELETE APPPOOL":
                {
                    var found = find(id).ToList();
                    if (found.Count == 0)
                        return Error("Cannot find " + item + " object with identifier \"" + id + "\".");
                    foreach (var e in found)
                    {
                        if (item == "SITE")
                            root.Elements("APP").Where(a => (string)a.Attribute("SITE.NAME") == id).Remove();
                        if (item == "APP")
                            SiteApplication(root, e).Remove();
                        e.Remove();
                    }
                    break;
                }
                default:
                    return Error("Command " + verb + " " + item + " is not supported here.");
            }
            if (verb != "LIST")
                doc.Save(store);
            Console.WriteLine(new XDocument(new XDeclaration("1.0", "UTF-8", null), output).Declaration + Environment.NewLine + output);
            return 0;
        }

        static XElement Application(string path, string pool, string physicalPath)
        {
            return new XElement("application", new XAttribute("path", path), new XAttribute("applicationPool", pool),
                new XElement("virtualDirectory", new XAttribute("path", "/"), new XAttribute("physicalPath", physicalPath)));
        }

        // The <application> element inside the site's configuration that an APP element stands for.
        static XElement SiteApplication(XElement root, XElement app)
        {
            return root.Elements("SITE").Where(s => (string)s.Attribute("SITE.NAME") == (string)app.Attribute("SITE.NAME"))
                .Descendants("application").First(a => (string)a.Attribute("path") == (string)app.Attribute("path"));
        }

        static int Error(string message)
        {
            Console.WriteLine(new XElement("appcmd", new XElement("ERROR", new XAttribute("message", message))));
            return 1;
        }
    }
}

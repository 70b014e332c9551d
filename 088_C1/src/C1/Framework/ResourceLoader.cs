namespace C1.Framework
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources.Extensions;
    using System.Windows.Forms;

    /// <summary>
    /// Provides methods to retrieve embedded image and stream resources from a specified assembly.
    /// </summary>
    internal class ResourceLoader
    {
        /// <summary>
        /// A cache keyed by assembly full name, kept for the life of the process; it is not
        /// thread-safe for writes.
        /// </summary>
        private static IDictionary _images = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Gets all images in the entry assembly.
        /// </summary>
        public static IDictionary GetImages()
        {
            return GetImages(Assembly.GetEntryAssembly());
        }

        /// <summary>
        /// Gets all images in the specified assembly.
        /// </summary>
        public static IDictionary GetImages(Assembly a)
        {
            if (a == null)
            {
                return null;
            }

            // Each assembly is scanned once; later calls return the same cached dictionary, so its
            // images are shared objects.
            IDictionary dict = (IDictionary)_images[a.FullName];
            if (dict == null)
            {
                dict = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
                foreach (string name in a.GetManifestResourceNames())
                {
                    // Compiled resource sets are opened and only the Image entries are kept; any
                    // error inside a set skips the rest of that set.
                    if (name.EndsWith("resources"))
                    {
                        try
                        {
                            DeserializingResourceReader reader = new DeserializingResourceReader(a.GetManifestResourceStream(name));
                            foreach (DictionaryEntry item in reader)
                            {
                                if (item.Value is Image)
                                {
                                    dict[item.Key] = item.Value;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        string s = name.ToLower();
                        // Loose files are matched by extension without regard to case; a file that
                        // is not a valid image throws here and nothing is cached.
                        if (s.EndsWith(".bmp") || s.EndsWith(".png") || s.EndsWith(".gif") || s.EndsWith(".jpg") || s.EndsWith(".jpeg") || s.EndsWith(".emf") || s.EndsWith(".wmf"))
                        {
                            dict[name] = Image.FromStream(a.GetManifestResourceStream(name));
                        }
                    }
                }
                _images[a.FullName] = dict;
            }
            return dict;
        }

        /// <summary>
        /// Gets an image from the entry and calling assemblies and the one containing the active form.
        /// </summary>
        public static Image GetImage(string name)
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            Assembly callingAssembly = null;

            Image image = GetImage(entryAssembly, name);
            if (image == null)
            {
                // Calling assembly is found only when the entry assembly has no match, and it may
                // be the entry assembly again.
                callingAssembly = Assembly.GetCallingAssembly();
                image = GetImage(callingAssembly, name);
            }
            if (image == null)
            {
                IContainerControl c = Form.ActiveForm;
                Control ctl = null;
                Assembly formAssembly = null;
                // Goes down through nested active controls until one comes from a new assembly;
                // only that first one is searched.
                while (c != null && c.ActiveControl != null)
                {
                    ctl = c.ActiveControl;
                    formAssembly = ctl.GetType().Assembly;
                    if (formAssembly != entryAssembly && formAssembly != callingAssembly)
                    {
                        image = GetImage(formAssembly, name);
                        break;
                    }
                    c = ctl as IContainerControl;
                }
            }

            return image;
        }

        /// <summary>
        /// Gets an image from the specified assembly.
        /// </summary>
        public static Image GetImage(Assembly a, string name)
        {
            IDictionary dict = GetImages(a);
            if (dict == null)
            {
                return null;
            }

            // Exact key first, ignoring case; failing that, the first key that ends with the name
            // wins, which depends on table order.
            Image img = dict[name] as Image;
            if (img == null)
            {
                // search image ignoring resource filename
                name = name.ToLower();
                foreach (string rn in dict.Keys)
                {
                    // "logo.png" matches "App.Images.logo.png", and also any longer name that ends
                    // the same way.
                    if (rn.ToLower().EndsWith(name))
                    {
                        img = dict[rn] as Image;
                        break;
                    }
                }
            }

            return img;
        }

        /// <summary>
        /// Gets a stream from the entry and calling assemblies.
        /// </summary>
        public static Stream GetStream(string name)
        {
            Stream s = GetStream(Assembly.GetEntryAssembly(), name);
            if (s == null)
            {
                s = GetStream(Assembly.GetCallingAssembly(), name);
            }
            return s;
        }

        /// <summary>
        /// Gets a stream from the specified assembly.
        /// </summary>
        public static Stream GetStream(Assembly a, string name)
        {
            if (a != null)
            {
                // search stream ignoring resource filename, to simplify things
                name = name.ToLower();
                foreach (string rn in a.GetManifestResourceNames())
                {
                    if (rn.ToLower().EndsWith(name))
                    {
                        // The caller owns the stream and must dispose of it.
                        return a.GetManifestResourceStream(rn);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Decoded a base64-encoded image.
        /// </summary>
        public static Image DecodeImage(string data)
        {
            // Invalid base64 throws FormatException before any stream is made.
            // The stream stays open for the life of the image, which reads from it on demand.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(data));
            return Image.FromStream(ms);
        }
    }
}

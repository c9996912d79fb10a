// Stand-in for the AjaxControlToolkit vendor library, written from the portal's callers.
// The toolkit's script manager; the portal's markup only places it on the page. Toolkit-only
// markup settings (such as CombineScripts) are accepted and kept as plain attributes.
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager, IAttributeAccessor
    {
        private readonly Dictionary<string, string> attributes =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string GetAttribute(string key)
        {
            string value;
            return attributes.TryGetValue(key, out value) ? value : null;
        }

        public void SetAttribute(string key, string value)
        {
            // Only stored; the toolkit's own CombineScripts merges scripts.
            attributes[key] = value;
        }
    }
}

// Stand-in for the VMS host's plug-in SDK (namespace VideoOS.Platform.Admin): the management client's page base
// and the manager of the items of one node.
using System.Collections.Generic;

namespace VideoOS.Platform.Admin
{
    public class ItemNodeUserControl : System.Windows.Forms.UserControl
    {
    }

    /// <summary>
    /// Started and closed with the plug-in; the management client lists, creates and deletes the node's items through it.
    /// </summary>
    public abstract class ItemManager
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }

        public virtual List<Item> GetItems(Item parentItem)
        {
            return new List<Item>();
        }

        public virtual Item CreateItem(Item parentItem, string name)
        {
            return null;
        }

        public virtual void DeleteItem(Item item)
        {
        }
    }
}

// Stand-in for the VMS host's plug-in SDK (namespace VideoOS.Platform.Client): the smart client's side panel parts.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    public abstract class SidePanelPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract Image Icon { get; }
        public abstract List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract SidePanelWpfUserControl GenerateWpfUserControl();
    }

    public class SidePanelPlaceDefinition
    {
        public Guid WorkSpaceId { get; set; }
        public List<WorkSpaceState> WorkSpaceStates { get; set; }
    }

    public static class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("9B6C2E17-5A43-4D8E-B1F0-3C7A2D5E8F61");
    }

    public enum WorkSpaceState { Normal }

    public class SidePanelWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }
    }

    /// <summary>
    /// Empty in this stub, whereas the SDK's view item plug-in declares abstract members such as
    /// Id, Name and the factory of its view item manager.
    /// </summary>
    public abstract class ViewItemPlugin
    {
    }

    public abstract class OptionsDialogPlugin
    {
    }
}

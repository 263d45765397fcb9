/*
 * Registers a Smart Client side panel with the platform. The Id, Name and Icon values come from
 * WelvaZaDefinition, and the panel may only be placed in the built-in Live workspace while that
 * workspace is in its Normal state. The panel's behaviour lives in the
 * MIPPlugin1SidePanelWpfUserControl instances this class hands out. The constructor, Init and
 * Close only write info-level log lines and keep no state.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.Remoting.Messaging;
using System.Windows.Threading;

//https://doc.developer.milestonesys.com/html/index.html?base=Plugins/Plugins.html&tree=Tree_IndexPage.html
namespace WelvaZa.Client
{
    public class MIPPlugin1SidePanelPlugin : SidePanelPlugin
    {
        /// <summary>
        /// Id, Name and Icon read WelvaZaDefinition members directly, so changing those members
        /// changes how the platform identifies and labels this panel.
        /// </summary>
        public override Guid Id
        {
            get { return WelvaZaDefinition.WelvaZa_ViewItemPlugin; }
        }
        public override string Name
        {
            get { return WelvaZaDefinition.WelvaZa_SmartClientPanel; }
        }
        public override System.Drawing.Image Icon
        {
            get { return WelvaZaDefinition._img_Plugin; }
        }
        /// <summary>
        /// A new list is built on every read. Its single entry limits the panel to the Live
        /// workspace, and only while that workspace is in the Normal state.
        /// </summary>
        public override List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions
        {
            get
            {
                return new List<SidePanelPlaceDefinition>()
                {
                    new SidePanelPlaceDefinition
                    {
                        WorkSpaceId = ClientControl.LiveBuildInWorkSpaceId,
                        WorkSpaceStates = new List<WorkSpaceState>() {WorkSpaceState.Normal,}
                    },
                };
            }
        }
        public MIPPlugin1SidePanelPlugin()
        {
	        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("[MIPPlugin1SidePanelPlugin] Start...", System.Reflection.MethodBase.GetCurrentMethod().Name));
        }
        public override void Init()
        {
	        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("[MIPPlugin1SidePanelPlugin] Init()", System.Reflection.MethodBase.GetCurrentMethod().Name));
        }
        public override void Close()
        {
	        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("[MIPPlugin1SidePanelPlugin] Close()", System.Reflection.MethodBase.GetCurrentMethod().Name));
        }
        //The 'GenerateWpfUserControl' method replaces the 'GenerateUserControl' method and is only used on SidePanelPlugins.
        public override SidePanelWpfUserControl GenerateWpfUserControl()
        {
            // Each call creates a fresh control rather than reusing one. The plugin keeps no
            // reference to it, so the control's own Init and Close manage everything it sets up.
            return new MIPPlugin1SidePanelWpfUserControl();
        }
    }
}

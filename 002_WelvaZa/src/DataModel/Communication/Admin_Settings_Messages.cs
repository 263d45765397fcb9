using System;
using WelvaZa.DataModel.MIPItems;

namespace WelvaZa.DataModel.Communication
{
	/// <summary>
	/// Settings page -> background: status of the controller library.
	/// </summary>
	[Serializable]
	public class Admin_Settings_Request_GetGarnoTroStatus : RequestClass
	{
		public Admin_Settings_Request_GetGarnoTroStatus(UserLoggedClass userLogged) : base(userLogged)
		{
		}
	}

	/// <summary>
	/// Settings page -> background: the board template and the project in use.
	/// </summary>
	[Serializable]
	public class Admin_Settings_Request_LoadTemplateProject : RequestClass
	{
		public Admin_Settings_Request_LoadTemplateProject(UserLoggedClass userLogged) : base(userLogged)
		{
		}
	}

	/// <summary>
	/// Settings page -> background: the edited project, to be written to file.
	/// </summary>
	[Serializable]
	public class Admin_Setting_Request_WriteProject : RequestClass
	{
		public VelreRia.DataModel.Project.Project Project { get; private set; }

		public Admin_Setting_Request_WriteProject(UserLoggedClass userLogged, VelreRia.DataModel.Project.Project project) : base(userLogged)
		{
			Project = project;
		}
	}

	/// <summary>
	/// Settings page -> background: the settings are saved, restart the controller connection.
	/// </summary>
	[Serializable]
	public class Admin_Setting_Request_SaveAndRestartGarnoTro : RequestClass
	{
		public Admin_Setting_Request_SaveAndRestartGarnoTro(UserLoggedClass userLogged) : base(userLogged)
		{
		}
	}

	/// <summary>
	/// Settings page -> background: read zones and sectors again from the connected servers.
	/// </summary>
	[Serializable]
	public class Admin_Setting_Request_GetObbevoFieldConfiguration : RequestClass
	{
		public Admin_Setting_Request_GetObbevoFieldConfiguration(UserLoggedClass userLogged) : base(userLogged)
		{
		}
	}

	[Serializable]
	public class Admin_Settings_Response_GetGarnoTroStatus : ResponseClass
	{
		public eGarnoTroStatus GarnoTroStatus { get; private set; }

		public Admin_Settings_Response_GetGarnoTroStatus(Admin_Settings_Request_GetGarnoTroStatus request, GarnoTroItemClass garnoTroItem) : base(request)
		{
			GarnoTroStatus = garnoTroItem.ItemTemp_GarnoTroState;
		}
	}

	[Serializable]
	public class Admin_Setting_Response_LoadTemplateProject : ResponseClass
	{
		public VelreRia.DataModel.Template.Template Template { get; private set; }
		public VelreRia.DataModel.Project.Project Project { get; private set; }
		public eGarnoTroStatus GarnoTroStatus { get; private set; }

		public Admin_Setting_Response_LoadTemplateProject(Admin_Settings_Request_LoadTemplateProject request, VelreRia.DataModel.Template.Template template, VelreRia.DataModel.Project.Project project, eGarnoTroStatus garnoTroStatus) : base(request)
		{
			Template = template;
			Project = project;
			GarnoTroStatus = garnoTroStatus;
		}
	}

	[Serializable]
	public class Admin_Settingr_Response_WriteProject : ResponseClass
	{
		public VelreRia.DataModel.Project.Project Project { get; private set; }

		public Admin_Settingr_Response_WriteProject(Admin_Setting_Request_WriteProject request, VelreRia.DataModel.Project.Project project) : base(request)
		{
			Project = project;
		}
	}
}

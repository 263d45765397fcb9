/*
 * Request and response types exchanged about one server item. Every request derives from
 * Admin_Server_Request, so it carries the sending user from RequestClass and the server's object
 * id. Every response gets its UserLogged from the request it answers. The status response reads
 * the server item's temporary state when it is built, while the load-project response takes its
 * status values as arguments. All types are marked Serializable and expose get-only public state
 * set in their constructors.
 */
using System;
using WelvaZa.DataModel.MIPItems;

namespace WelvaZa.DataModel.Communication
{
	/// <summary>
	/// Base of the server page's requests: the server item they are about.
	/// </summary>
	[Serializable]
	public abstract class Admin_Server_Request : RequestClass
	{
		/// <summary>
		/// Set only by the constructor. The private setter keeps the target server fixed once the
		/// request is built.
		/// </summary>
		public Guid Server_ObjectId { get; private set; }

		protected Admin_Server_Request(UserLoggedClass userLogged, Guid serverObjectId) : base(userLogged)
		{
			Server_ObjectId = serverObjectId;
		}
	}

	[Serializable]
	public class Admin_Server_Request_GetServerStatus : Admin_Server_Request
	{
		/// <summary>
		/// Takes the whole server item but keeps only its VMS_ObjectID, so the request carries no
		/// copy of the item's state. The status itself is read later, by the response.
		/// </summary>
		public Admin_Server_Request_GetServerStatus(UserLoggedClass userLogged, ServerItemClass serverItem) : base(userLogged, serverItem.VMS_ObjectID)
		{
		}
	}

	[Serializable]
	public class Admin_Server_Request_LoadProject : Admin_Server_Request
	{
		public Admin_Server_Request_LoadProject(UserLoggedClass userLogged, Guid serverObjectId) : base(userLogged, serverObjectId)
		{
		}
	}

	[Serializable]
	public class Admin_Server_Request_WriteProject : Admin_Server_Request
	{
		/// <summary>
		/// Holds the reference that was passed in. Changes made to that Project object after
		/// construction are visible through this property.
		/// </summary>
		public VelreRia.DataModel.Project.Project Project { get; private set; }

		public Admin_Server_Request_WriteProject(UserLoggedClass userLogged, Guid serverObjectId, VelreRia.DataModel.Project.Project project) : base(userLogged, serverObjectId)
		{
			Project = project;
		}
	}

	/// <summary>
	/// Read the server's zones and sectors again from the controller.
	/// </summary>
	[Serializable]
	public class Admin_Server_Request_AlignConfiguration : Admin_Server_Request
	{
		public Admin_Server_Request_AlignConfiguration(UserLoggedClass userLogged, Guid serverObjectId) : base(userLogged, serverObjectId)
		{
		}
	}

	/// <summary>
	/// Remove the server's zones, sectors and groups from the configuration.
	/// </summary>
	[Serializable]
	public class Admin_Server_Request_CleanConfiguration : Admin_Server_Request
	{
		public Admin_Server_Request_CleanConfiguration(UserLoggedClass userLogged, Guid serverObjectId) : base(userLogged, serverObjectId)
		{
		}
	}

	[Serializable]
	public class Admin_Server_Response_GetServerStatus : ResponseClass
	{
		public eServerStatus ServerStatus { get; private set; }
		public eServerStatusDetail ServerStatusDetail { get; private set; }

		/// <summary>
		/// ServerStatus and ServerStatusDetail are copied from the item's ItemTemp_ fields at
		/// construction. The response is therefore a snapshot, and later changes to the item do not
		/// reach it.
		/// </summary>
		public Admin_Server_Response_GetServerStatus(Admin_Server_Request_GetServerStatus request, ServerItemClass serverItem) : base(request)
		{
			ServerStatus = serverItem.ItemTemp_Server_State;
			ServerStatusDetail = serverItem.ItemTemp_Server_StateDetail;
		}
	}

	[Serializable]
	public class Admin_Server_Response_LoadProject : ResponseClass
	{
		public VelreRia.DataModel.Project.Project Project { get; private set; }
		public eServerStatus ServerStatus { get; private set; }
		public eServerStatusDetail ServerStatusDetail { get; private set; }

		/// <summary>
		/// Unlike the status response, status and detail are arguments rather than read from an
		/// item. The caller chooses which state goes with the loaded project.
		/// </summary>
		public Admin_Server_Response_LoadProject(Admin_Server_Request_LoadProject request, VelreRia.DataModel.Project.Project project, eServerStatus serverStatus, eServerStatusDetail serverStatusDetail) : base(request)
		{
			Project = project;
			ServerStatus = serverStatus;
			ServerStatusDetail = serverStatusDetail;
		}
	}

	[Serializable]
	public class Admin_Server_Response_WriteProject : ResponseClass
	{
		public VelreRia.DataModel.Project.Project Project { get; private set; }

		/// <summary>
		/// The project is a separate argument instead of request.Project. The answer carries
		/// whatever project the sender passes, which need not be the object that was sent in the
		/// request.
		/// </summary>
		public Admin_Server_Response_WriteProject(Admin_Server_Request_WriteProject request, VelreRia.DataModel.Project.Project project) : base(request)
		{
			Project = project;
		}
	}
}

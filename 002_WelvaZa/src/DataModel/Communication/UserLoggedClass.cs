using System;

namespace WelvaZa.DataModel.Communication
{
	/// <summary>
	/// The user on whose behalf a request is sent: the kind of client and the login name.
	/// </summary>
	[Serializable]
	public class UserLoggedClass
	{
		public eUserType UserType { get; private set; }
		public string UserName { get; private set; }

		/// <summary>
		/// Used when the login name cannot be read: an unnamed user.
		/// </summary>
		public UserLoggedClass()
		{
			UserName = "";
		}

		public UserLoggedClass(eUserType userType, string userName)
		{
			UserType = userType;
			UserName = userName;
		}

		public override string ToString()
		{
			return UserType + " User[" + UserName + "]";
		}
	}

	/// <summary>
	/// Base of every request: the user who sends it.
	/// </summary>
	[Serializable]
	public abstract class RequestClass
	{
		public UserLoggedClass UserLogged { get; private set; }

		protected RequestClass(UserLoggedClass userLogged)
		{
			UserLogged = userLogged;
		}
	}

	/// <summary>
	/// Base of every response: the user whose request it answers.
	/// </summary>
	[Serializable]
	public abstract class ResponseClass
	{
		public UserLoggedClass UserLogged { get; private set; }

		protected ResponseClass(RequestClass request)
		{
			UserLogged = request.UserLogged;
		}
	}
}

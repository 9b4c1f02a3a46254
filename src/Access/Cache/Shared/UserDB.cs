namespace PELDEBEX.Client.Access.Cache.Shared
{
    using System;
    using System.Linq;
    using PELDEBEX.Client.Access.Proxy;
    using PELDEBEX.Client.Framework.Business;

    /// <summary>
    /// Users and roles on the server, and the sign-in.
    /// </summary>
    public static class UserDB
    {
        /// <summary>
        /// Signs in through the server and records the user in Global.LoginUserId and LoginContactId.
        /// </summary>
        public static UserItem SignIn(string userName)
        {
            var user = ServerProvider.Server.UserDB.SignIn(userName);
            Global.Global.LoginUserId = user.Id;
            Global.Global.LoginContactId = user.ContactId;
            return new UserItem(user);
        }

        /// <summary>
        /// The signed-in user; null when nobody is signed in.
        /// </summary>
        public static UserItem CurrentUser()
        {
            return Users().FirstOrDefault(u => u.Id == Global.Global.LoginUserId);
        }

        public static UserItem[] Users()
        {
            return ServerProvider.Server.UserDB.Users().Select(u => new UserItem(u)).ToArray();
        }

        public static RoleItem[] Roles()
        {
            return ServerProvider.Server.UserDB.Roles().Select(r => new RoleItem(r)).ToArray();
        }

        /// <summary>
        /// The users the role holds.
        /// </summary>
        public static UserItem[] UsersFromRoleId(Guid roleId)
        {
            var role = ServerProvider.Server.UserDB.Roles().FirstOrDefault(r => r.Id == roleId);
            if (role == null)
            {
                return new UserItem[0];
            }

            var users = Users();
            return role.UserIds.Select(id => users.FirstOrDefault(u => u.Id == id)).Where(u => u != null).ToArray();
        }
    }
}

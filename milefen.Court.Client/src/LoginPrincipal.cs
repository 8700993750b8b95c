/*
 * Principal that carries session data. TransformManager casts Thread.CurrentPrincipal to it and
 * reads TrialInfo when naming transcript bookmarks, while WordApp holds an ApplicationClassWrapper
 * alongside.
 */
using milefen.Court.Client.Office;
using milefen.Court.Client.Service.Entity;
using System;
using System.Security.Principal;

namespace milefen.Court.Client
{
    public class LoginPrincipal : IPrincipal
    {
        public IIdentity Identity
        {
            get
            {
                throw new NotImplementedException();
            }
        }

       
        public bool IsInRole(string role)
        {
            throw new NotImplementedException();
        }

        public TrialInfoObject TrialInfo { get; set; }
        public ApplicationClassWrapper WordApp { get; set; }
    }
}

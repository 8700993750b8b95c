/*
 * Speaker record plus a static list of six fixed speakers with ids 1 to 6, each with a name and a
 * role.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace milefen.Court.Client.Service.Entity
{
    public class Speaker
    {
        private static IList<Speaker> speakers;

        public int Id { get; set; }
        public string Name { get; set; }
        public string RoleName { get; set; }
        public static IList<Speaker> Speakers
        {
            get
            {
                // The list is built on first access and then reused, so every caller shares one
                // ObservableCollection, and edits made through it are seen by all.
                if (speakers == null)
                {
                    speakers = new ObservableCollection<Speaker>()
                    {
                       new Speaker(){Id=1,Name="张三",RoleName="审判长"},
                       new Speaker(){Id=2,Name="李四",RoleName="原告"},
                       new Speaker(){Id=3,Name="周五",RoleName="被告"},
                       new Speaker(){Id=4,Name="赵六",RoleName="辩护人"},
                       new Speaker(){Id=5,Name="吴七",RoleName="公诉人"},
                       new Speaker(){Id=6,Name="秦八",RoleName="证人"},
                    };
                }
                return speakers;
            }
        }
    }
}

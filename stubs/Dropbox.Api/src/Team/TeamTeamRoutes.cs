// Stand-in for Dropbox.Api.Team (client.Team.MembersListAsync, TeamMemberInfo, TeamMemberProfile): the local account has no team, so no members.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dropbox.Api.Team.Routes
{
    public class TeamTeamRoutes
    {
        internal TeamTeamRoutes()
        {
        }

        public Task<MembersListResult> MembersListAsync(uint limit = 1000, bool includeRemoved = false)
        {
            // limit and includeRemoved are ignored, and the list is always empty.
            return Task.FromResult(new MembersListResult(new List<TeamMemberInfo>()));
        }
    }
}

namespace Dropbox.Api.Team
{
    public class MembersListResult
    {
        public MembersListResult(IList<TeamMemberInfo> members)
        {
            Members = members;
        }

        public IList<TeamMemberInfo> Members { get; private set; }
    }

    public class TeamMemberInfo
    {
        public TeamMemberInfo(TeamMemberProfile profile)
        {
            Profile = profile;
        }

        public TeamMemberProfile Profile { get; private set; }
    }

    public class TeamMemberProfile
    {
        public TeamMemberProfile(string teamMemberId)
        {
            TeamMemberId = teamMemberId;
        }

        public string TeamMemberId { get; private set; }
    }
}

/*
 * Declares fetching the current BasicInfo and switching to a company by numeric id, each with a
 * request priority.
 */
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Models;
using FenleFen.Core.Messages;
using Fusillade;

namespace FenleFen.Core.Api.Services
{
    public interface IClientService
    {
        Task<BasicInfo> GetBasicInfoAsync(Priority priority = Priority.UserInitiated);
        Task<BasicInfo> SwitchToClient(int companyId, Priority priority = Priority.UserInitiated);
    }
}

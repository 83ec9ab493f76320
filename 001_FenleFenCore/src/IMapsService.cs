/*
 * Declares an asynchronous operation that takes an address string to view.
 */
using System.Threading.Tasks;

namespace FenleFen.Core
{
    public interface IMapsService
    {
        Task ViewAddress(string address);
    }
}

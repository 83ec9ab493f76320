/*
 * Links a numeric avatar id to a path, set through the two-argument constructor or the setters.
 */
namespace FenleFen.Core.Models
{
    public class ContactAvatar
    {
        public ContactAvatar()
        {
        }
        public ContactAvatar(int id, string path)
        {
            Id = id;
            Path = path;
        }
        public int Id { get; set; }
        public string Path { get; set; }
    }
}

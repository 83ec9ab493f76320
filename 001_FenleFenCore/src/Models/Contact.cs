/*
 * Holds a contact's details as read from JSON, with flags telling which optional fields are
 * filled, and value-based equality over the six serialized fields. The Avatar object is ignored by
 * JSON and takes no part in equality or hashing.
 */
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
    public class Contact
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("telephoneNumber")]
        public string TelephoneNumber { get; set; }
        [JsonProperty("mobileNumber")]
        public string MobileNumber { get; set; }
        [JsonProperty("position")]
        public string Position { get; set; }
        [JsonProperty("avatar")]
        public string AvatarData { get; set; }

        [JsonIgnore]
        public ContactAvatar Avatar { get; set; }

        [JsonIgnore]
        public bool HasEmail { get => !string.IsNullOrEmpty(Email); }

        [JsonIgnore]
        public bool HasTelephoneNumber { get => !string.IsNullOrEmpty(TelephoneNumber); }

        [JsonIgnore]
        public bool HasMobileNumber { get => !string.IsNullOrEmpty(MobileNumber); }

        [JsonIgnore]
        public bool HasPosition { get => !string.IsNullOrEmpty(Position); }

        /// <summary>
        /// Checks only the raw AvatarData string, not whether Avatar has been set.
        /// </summary>
        [JsonIgnore]
        public bool HasAvatar { get => !string.IsNullOrEmpty(AvatarData); }

        /// <summary>
        /// Hashes the same six fields that Equals compares, so equal contacts give equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return (Name, Email, TelephoneNumber, MobileNumber, Position, AvatarData).GetHashCode();
        }

        /// <summary>
        /// Two null contacts are equal; null against a non-null contact is unequal either way
        /// round, since Equals rejects null through its type pattern.
        /// </summary>
        public static bool operator ==(Contact lhs, Contact rhs) => lhs is null ? rhs is null : lhs.Equals(rhs);
        public static bool operator !=(Contact lhs, Contact rhs) => !(lhs is null ? rhs is null : lhs.Equals(rhs));
        /// <summary>
        /// Two contacts count as equal when the six fields of GetHashCode match, so this must stay
        /// in step with it.
        /// </summary>
        public override bool Equals(object obj) => obj is Contact other && (other.Name, other.Email, other.TelephoneNumber, other.MobileNumber, other.Position, other.AvatarData) == (Name, Email, TelephoneNumber, MobileNumber, Position, AvatarData);

    }
}

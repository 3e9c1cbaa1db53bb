/*
 * Holds six strings that describe one recorded point in a program: time, typeOfMembers, joinPoint,
 * classOwner, signature and fieldName. Each is a read-write property over a private field, so
 * values can come from a constructor or be set afterwards through the properties.
 */
namespace CuentaCorriente_Initial
{
    public class ReflectiveStaticInformation
    {
        private string _time;
        private string _typeOfMembers;
        private string _joinPoint;
        private string _classOwner;
        private string _fieldName;
        private string _signature;

        public string time { get => _time; set => _time = value; }
        public string typeOfMembers { get => _typeOfMembers; set => _typeOfMembers = value; }
        public string joinPoint { get => _joinPoint; set => _joinPoint = value; }
        public string classOwner { get => _classOwner; set => _classOwner = value; }
        public string fieldName { get => _fieldName; set => _fieldName = value; }
        public string signature { get => _signature; set => _signature = value; }

        /// <summary>
        /// Sets fieldName to an empty string rather than leaving it null, for entries that name no
        /// field.
        /// </summary>
        public ReflectiveStaticInformation(string time, string typeOfMembers, string joinPoint, string classOwner, string signature)
        {
            this.time = time;
            this.typeOfMembers = typeOfMembers;
            this.joinPoint = joinPoint;
            this.classOwner = classOwner;
            this.signature = signature;
            this.fieldName = "";
        }

        /// <summary>
        /// Fills all six values, fieldName included, each through its property.
        /// </summary>
        public ReflectiveStaticInformation(string time, string typeOfMembers, string joinPoint, string classOwner, string signature, string fieldName)
        {
            this.time = time;
            this.typeOfMembers = typeOfMembers;
            this.joinPoint = joinPoint;
            this.classOwner = classOwner;
            this.signature = signature;
            this.fieldName = fieldName;
        }

        /// <summary>
        /// Leaves every field null until the properties are assigned.
        /// </summary>
        public ReflectiveStaticInformation()
        {
        }

    }
}

namespace ZALLANIA
{
    // An attribute of a record, its name and value in native memory.
    public unsafe struct AttributeData
    {
        public char* name;
        public char* value;
        public AttributeData* next;
    }

    // A record of the repository: its unique, attributes, elements and next sibling.
    public unsafe struct DataContainer
    {
        public int unique;
        public AttributeData* attributes;
        public DataContainer* elements;
        public DataContainer* next;
    }

    // A character: its own record and one group of records a CONTAINER.
    public unsafe struct CharacterData
    {
        public enum CONTAINER
        {
            CONT_SKIN,
            CONT_POSE,
            CONT_ASSET,
            CONT_CATEGORY,
            CONT_CLOTH
        }

        public const int CONTAINER_COUNT = 5;

        public DataContainer data;
        public DataContainer* groups;
        public CharacterData* next;
    }
}

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
	/// <summary>
	/// class describing a loadfile field definition for a collected document
	/// </summary>
    public class FieldDescriptor
    {

        /// <summary>
        /// initialize the loadfile field definition
        /// </summary>
        /// <param name="type">format and purpose of the field</param>
        /// <param name="fieldName">loadfile field name</param>
        /// <param name="zyIndexFieldName">eDiscovery database field name</param>
        /// <param name="showInGui">Show the field as selectable in the eDiscovery GUI</param>
        /// <param name="friendlyFieldName">Friendly name for the metadata field in the structured output file</param>
        /// <remarks>
        /// it's possible to provide the same zyIndexFieldName for multiple rule because the database function 'indexfindid'
        /// can be used to select metadata fields from multiple database fieldnames at one sql query level.  
        /// </remarks>
        public FieldDescriptor(FieldType type, string fieldName, string zyIndexFieldName, bool showInGui, string friendlyFieldName)
        {
            this.Type = type;
            this.FieldName = fieldName;
            this.ZyIndexFieldName = zyIndexFieldName;
            this.ShowInGui = showInGui;
            this.FriendlyFieldName = friendlyFieldName;
        }

        /// <summary>
        /// initialize the loadfile field definition
        /// </summary>
        /// <param name="type">format and purpose of the field</param>
        /// <param name="fieldName">loadfile field name</param>
        /// <param name="zyIndexFieldName">eDiscovery database field name</param>
        /// <param name="showInGui">Show the field as selectable in the eDiscovery GUI</param>
        /// <remarks>
        /// it's possible to provide the same zyIndexFieldName for multiple rule because the database function 'indexfindid'
        /// can be used to select metadata fields from multiple database fieldnames at one sql query level.  
        /// </remarks>
        public FieldDescriptor(FieldType type, string fieldName, string zyIndexFieldName, bool showInGui)
        {
            this.Type = type;
            this.FieldName = fieldName;
            this.ZyIndexFieldName = zyIndexFieldName;
            this.ShowInGui = showInGui;
            // The two-argument-less overloads fall back to the loadfile field name, so
            // FriendlyFieldName is never null unless fieldName was.
            this.FriendlyFieldName = fieldName;
        }

        /// <summary>
        /// initialize the loadfile field definition
        /// </summary>
        /// <param name="type">format and purpose of the field</param>
        /// <param name="fieldName">loadfile field name</param>
        /// <param name="zyIndexFieldName">eDiscovery database field name</param>
        /// <remarks>
        /// it's possible to provide the same zyIndexFieldName for multiple rule because the database function 'indexfindid'
        /// can be used to select metadata fields from multiple database fieldnames at one sql query level.  
        /// </remarks>
        public FieldDescriptor(FieldType type, string fieldName, string zyIndexFieldName)
        {
            this.Type = type;
            this.FieldName = fieldName;
            this.ZyIndexFieldName = zyIndexFieldName;
            // Fields built without a GUI flag stay hidden from selection.
            this.ShowInGui = false;
            this.FriendlyFieldName = fieldName;
        }

        /// <summary>
        /// are the compatible fields allowed to show to the user in the eDiscovery GUI
        /// </summary>
        public bool ShowInGui { get; set; }

        /// <summary>
        /// format and purpose of the field
        /// </summary>
        public FieldType Type { get; set; }

        /// <summary>
        /// loadfile field name as shown in the GUI
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// corresponding metadatafield name which is used in depending eDiscovery processor tasks like Executing a query or writing a casefile 
        /// </summary>
        /// <remarks>the value can be empty because it's not relevant for collecting documents</remarks>
        public string ZyIndexFieldName { get; set; }

        /// <summary>
        /// Sets and gets the metadata field human friendly name for the structured output file
        /// </summary>
        public string FriendlyFieldName { get; set; }

        /// <summary>
        /// Gets the purpose of the field
        /// </summary>
        public FieldPurpose FieldPurpose
        {
            // The purpose is derived from Type on every read, so changing Type also changes
            // FieldPurpose.
            get => this.GetFieldPurpose();
            // Rebuilds Type as current format plus the new purpose by adding enum values; this
            // only works if format and purpose values occupy separate bits of FieldType.
            set => this.Type = (FieldType)this.GetFieldFormat() + (int)value;
        }

        /// <summary>
        /// Gets the format of the field
        /// </summary>
        public FieldFormat FieldFormat
        {
            get =>this.GetFieldFormat();
            // Mirror of the FieldPurpose setter: keeps the current purpose and adds the new format
            // value.
            set => this.Type = (FieldType)this.GetFieldPurpose() + (int)value;
        }

        /// <summary>
        /// Figure out the FieldPurpose based upon the FieldType
        /// </summary>
        private FieldPurpose GetFieldPurpose()
        {
            // When several purpose flags are set, the first match in this order wins, so Key takes
            // precedence over every link or attachment purpose.
            if (this.Type.HasFlag(FieldType.Key)) return FieldPurpose.Key;
            else if (this.Type.HasFlag(FieldType.LinkToNative)) return FieldPurpose.LinkToNative;
            else if (this.Type.HasFlag(FieldType.LinkToParent)) return FieldPurpose.LinkToParent;
            else if (this.Type.HasFlag(FieldType.LinkToText)) return FieldPurpose.LinkToText; 
            else if (this.Type.HasFlag(FieldType.AttachmentRange)) return FieldPurpose.AttachmentRange; 
            else if (this.Type.HasFlag(FieldType.AttachmentBegin)) return FieldPurpose.AttachmentBegin;
            else if (this.Type.HasFlag(FieldType.AttachmentEnd)) return FieldPurpose.AttachmentEnd;
            else return FieldPurpose.None;
        }

        /// <summary>
        /// Figure out the FieldFormat based upon the FieldType
        /// </summary>
        private FieldFormat GetFieldFormat()
        {
            // Text wins over Date and DateTime if more than one format flag is set; with no format
            // flag the result is None, which SchemaUtil.ValidateFields rejects.
            if (this.Type.HasFlag(FieldType.Text)) return FieldFormat.Text;
            else if (this.Type.HasFlag(FieldType.Date)) return FieldFormat.Date;
            else if (this.Type.HasFlag(FieldType.DateTime)) return FieldFormat.DateTime;
            return FieldFormat.None;
        }
    }
}

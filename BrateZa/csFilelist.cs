namespace BrateZa
{
    /// <summary>
    /// One file to update: a line of update.dat ("file_name=file_sub_name") with where it is downloaded and copied.
    /// A struct: clsUpdate fills one value per line and keeps copies of it.
    /// </summary>
    public struct csFilelist
    {
        public string file_name;
        public string file_sub_name;
        public string server_path;
        public string server_down_temp_path;
        public string main_path;
        public string local_down_temp_path;
        public string file_copy_check;
    }
}

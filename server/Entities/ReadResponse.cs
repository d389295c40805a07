namespace DashboardMelvotor.Entities
{
    public class ReadResponse<T>
    {
        public T Data { get; set; }

        public ReadResponse(T p_Data)
        {
            Data = p_Data;
        }
    }

    /// <summary>
    /// Two lists in one reply, e.g. the projects and the licences after a project update.
    /// </summary>
    public class ReadResponse<T1, T2>
    {
        public T1 Data1 { get; set; }
        public T2 Data2 { get; set; }

        public ReadResponse(T1 p_Data1, T2 p_Data2)
        {
            Data1 = p_Data1;
            Data2 = p_Data2;
        }
    }
}

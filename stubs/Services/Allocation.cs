namespace Services
{
    public static class Allocation
    {
        public static void Register()
        {
        }
    }
}

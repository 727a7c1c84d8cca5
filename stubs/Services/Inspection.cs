namespace Services
{
    public static class Inspection
    {
        public static void Register()
        {
        }
    }
}

namespace Services
{
    public static class Limits
    {
        public static void Register()
        {
        }
    }
}

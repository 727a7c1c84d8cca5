namespace Services
{
    public static class Extranet
    {
        public static void Register()
        {
        }
    }
}

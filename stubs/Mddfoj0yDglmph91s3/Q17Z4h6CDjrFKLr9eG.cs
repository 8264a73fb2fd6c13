// Stand-in for Mddfoj0yDglmph91s3.Q17Z4h6CDjrFKLr9eG: the obfuscator's runtime setup hook; there is nothing to set up.
namespace Mddfoj0yDglmph91s3
{
    public static class Q17Z4h6CDjrFKLr9eG
    {
        public static void tnIjH9cz9Tp22()
        {
        }
    }
}

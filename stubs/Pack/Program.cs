// Stand-in for the product's packing step, which is not part of this source. With no arguments
// it prints a new key; "Pack KEY IN OUT" encrypts IN into OUT, as the launcher reads npen.dat.
using System;
using Elbenor;

namespace Pack
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine(Crypto.GenerateKey());
                return;
            }
            new Crypto(args[0]).FromFileToFile(args[1], args[2], CryptoAction.Encrypt);
        }
    }
}

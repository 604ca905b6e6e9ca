/*
 * Generates random passwords from lowercase, uppercase, digit and special-character sets using the
 * system cryptographic random generator. GeneratePassword places one character from each set first
 * and fills the rest from all four sets combined. It then shuffles the result so the guaranteed
 * characters do not always sit in the first four places.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace solritra.lib.common.library
{
    public class PasswordGenerator
    {
        private static readonly string LowerChars = "abcdefghijklmnopqrstuvwxyz";
        private static readonly string UpperChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private static readonly string Digits = "0123456789";
        private static readonly string SpecialChars = "@#$%^&*!?";

        public string GeneratePassword(int length = 24)
        {
            // Eight is the floor and 24 is the default; anything shorter throws before any random
            // bytes are drawn.
            if (length < 8)
            {
                throw new ArgumentException("Độ dài mật khẩu tối thiểu nên là 8 ký tự");
            }

            // Tập hợp ký tự để generate
            string allChars = LowerChars + UpperChars + Digits + SpecialChars;
            StringBuilder password = new StringBuilder();

            // Đảm bảo có ít nhất một ký tự từ mỗi loại
            password.Append(GetRandomChar(LowerChars));
            password.Append(GetRandomChar(UpperChars));
            password.Append(GetRandomChar(Digits));
            password.Append(GetRandomChar(SpecialChars));

            // Generate phần còn lại
            for (int i = password.Length; i < length; i++)
            {
                password.Append(GetRandomChar(allChars));
            }

            // Shuffle password để tránh pattern cố định
            return Shuffle(password.ToString());
        }

        private static char GetRandomChar(string charset)
        {
            byte[] randomBytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }

            // Convert bytes thành số nguyên không âm
            int randomValue = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
            return charset[randomValue % charset.Length];
        }

        private static string Shuffle(string input)
        {
            char[] chars = input.ToCharArray();

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                // Fisher–Yates shuffle from the last index down: j falls in 0..i, so each position
                // swaps with itself or an earlier one.
                for (int i = chars.Length - 1; i > 0; i--)
                {
                    byte[] randomBytes = new byte[4];
                    rng.GetBytes(randomBytes);

                    // Convert bytes thành số nguyên không âm
                    int randomValue = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
                    int j = randomValue % (i + 1);

                    // Swap
                    char temp = chars[i];
                    chars[i] = chars[j];
                    chars[j] = temp;
                }
            }
            return new string(chars);
        }
    }
}

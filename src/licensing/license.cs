using System;


namespace screen_reader.Licensing
{
    #region "LICENSE CLASS"

    public class License
    {
        public static char[] DigitCodes =
            new char[] { 'B', 'C', 'D', 'F', 'G', 'H', 'J', 'K', 'M', 'P', 'Q', 'R',
                 'T', 'V', 'W', 'X', 'Y', '2', '3', '4', '6', '7', '8', '9' };

        public static int GetCharacterValue(char c)
        {
            try
            {
                for (int i = 0; i < DigitCodes.Length; i++)
                {
                    if (DigitCodes[i] == c)
                        return i;
                }
            }
            catch (Exception) { }
            return 0;
        }

        public static string GetCode(ulong value)
        {
            try
            {
                string str = "";

                ulong lv = value;
                for (int i = 0; i < 10; i++)
                {
                    ulong divisor = (ulong)Math.Pow(DigitCodes.Length, (double)(9 - i));
                    ulong remainder = lv % divisor;
                    ulong quotient = lv / divisor;
                    str = str + DigitCodes[quotient];
                    lv = remainder;
                }

                while (str.Length != 10) {
                    str = DigitCodes[0] + str;
                }
                return str;
            }
            catch (Exception) { }
            return null;
        }

        public static int GetChecksum(string code)
        {
            try
            {
                int num = 0;
                for (int i = 0; i < code.Length; ++i)
                {
                    num += License.GetCharacterValue(code[i]);
                }
                return num;
            }
            catch (Exception) { }
            return 0;
        }

        public static char RotarySum(string code, char target)
        {
            try
            {
                char returnChar = DigitCodes[0];

                int checksum = License.GetChecksum(code);
                for (int i = 0; i != DigitCodes.Length; ++i)
                {
                    int loopedIndex = (checksum + i) % DigitCodes.Length;
                    if (DigitCodes[loopedIndex] == target) returnChar = DigitCodes[i];
                }

                return returnChar;
            }
            catch (Exception) { }
            return DigitCodes[0];
        }

        public static bool IsValidCharacter(char c)
        {
            try
            {
                for (int i = 0; i < DigitCodes.Length; ++i)
                {
                    if (c == DigitCodes[i]) return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        public static bool IsValidSyntax(string code)
        {
            try
            {
                bool result = true;
                if (code.Length != 29) {
                    result = false;
                } else {
                    for (int i = 0; i != 29; ++i) 
                    {
                        switch (i) 
                        {
                            case 5 :
                            case 11:
                            case 17:
                            case 23:
                                if (code[i] != '-') result = false;
                                break;
                            default :
                                if (!License.IsValidCharacter(code[i])) result = false;
                                break;
                        }
                    }
                }
                return result;
            }
            catch (Exception) { }
            return false;
        }
    }

    #endregion

    #region "VALIDATE CLASS"

    public class Validate
    {
        static char lVar = 'D';
        static char rVar = '2';

        static char lVarVlk = 'C';
        static char rVarVlk = '9';

        public static LicenseMode ValidateCode(string code)
        {
            var val = new Validate();
            bool isValidCode = val.ValidateCode(code, Validate.lVar, Validate.rVar);
            if (val.ValidateCode(code, Validate.lVarVlk, Validate.rVarVlk))
                return LicenseMode.Vlk;
            if (isValidCode)
                return LicenseMode.Standard;
            return LicenseMode.Trial;
        }

        private ulong GetCodeValue(string code)
        {
            try
            {
                ulong sum = 0;
                for (int i = 0; i < code.Length; ++i)
                {
                    int exponent = code.Length - 1 - i;
                    ulong divisor = (ulong)Math.Pow(License.DigitCodes.Length, exponent);
                    ulong charVal = (ulong)License.GetCharacterValue(code[i]);
                    sum += charVal * divisor;
                }
                return sum;
            }
            catch (Exception) { }
            return 0;
        }

        public bool ValidateCode(string code, char lVar, char rVar)
        {
            try
            {
                code = code.ToUpper();

                if (License.IsValidSyntax(code))
                {
                    int cchecksum = License.GetCharacterValue(code[14]);
                    int lsum = License.GetCharacterValue(code[13]) % 5;
                    int rsum = License.GetCharacterValue(code[15]) % 5;

                    string lString = "";
                    char lhalf = '0';
                    for (int i = 0; i < 13; ++i)
                    {
                        if (lsum == i) lhalf = code[i];
                        else if (i != 5 && i != 11) lString = lString + code[i];
                    }

                    string rString = "";
                    char rhalf = '0';
                    for (int i = 0; i < 13; ++i)
                    {
                        int index = 28 - i;
                        if (rsum == i) rhalf = code[index];
                        else if (i != 5 && i != 11) rString = rString + code[index];
                    }

                    if ((lhalf == License.RotarySum(lString, lVar)) && (rhalf == License.RotarySum(rString, rVar)))
                    {
                        ulong totalCodeExpected = (ulong)Math.Pow(License.DigitCodes.Length, 10);
                        ulong leftCodeSum = GetCodeValue(lString);
                        ulong rightCodeSum = GetCodeValue(rString);
                        if ((ulong)totalCodeExpected == (ulong)leftCodeSum + (ulong)cchecksum + (ulong)rightCodeSum)
                            return true;
                    }
                }
                return false;
            }
            catch (Exception) { }
            return false;
        }
    }

    #endregion

    public enum LicenseMode
    {
        Trial,
        Standard,
        Vlk
    }
}

/*
 * Holds a flat set of public fields and no methods, so it only carries values and the code that
 * reads them decides what they mean. There is no constructor, so each string field starts as null
 * and each bool as false until a caller assigns it.
 */
namespace IUDoom
{
    public class ClsUIData
    {
        /// <summary>
        /// Every field is public and mutable, so any code holding an instance can change a value at
        /// any time.
        /// </summary>
        public string sNazwaProgramu;
        public string sNazwaPlikuEXE;
        public string sNazwaZip;
        public string sHasloZip;
        public string sFolderWMenuStart;
        public string sFolderWProgramFiles;
        public string sFolderWAppData;
        public string sOProgramie;
        public string sPrzedrostek_Crypto;
        public string sPokazReadMeFile;
        /// <summary>
        /// These on/off options are strings, not bools; only bTworzBazeDanych and
        /// bZainstalowacBazeSQL are typed bool.
        /// </summary>
        public string sJezykPolski;
        public string sJezykAngielski;
        public string sJezykNiemiecki;
        public string sJezykFrancuski;
        public string sJezykHiszpanski;
        public string sJestBazaDanychSQL;
        public string sDomyslnaBazaDanychSQL;
        public string sLoginProgramuSQL;
        public string sHasloProgramuSQL;
        public string sLoginAdministratoraProgramu;
        public string sRoleAdministratoraProgramu;
        public string sHasloAdministratoraProgramu;
        public string sHostSQL;
        /// <summary>
        /// These two hold a real true or false, unlike the string-typed options around them; if
        /// never set, they read as false.
        /// </summary>
        public bool bTworzBazeDanych;
        public bool bZainstalowacBazeSQL;
        public string sDodajProgramDoAutostart;
        public string sJestFolderZeSpakowanymiKatalogami;
        public string sNazwaFolderZeSpakowanymiKatalogami;
        public string sNazwaPlikuZabezpieczen;
        public string sTraiWersiaData;
        public string sBazaDanychRodzajSQL;
        public string sNazwaProgramuOdinstalujacego;
        public string sUkryjLogoGarroNix;
        public string sGuidInstall;
        public string sZrestartujKomputerOdinstaluj;
    }
}

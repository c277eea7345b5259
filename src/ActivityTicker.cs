/*
 * Generates fake activity-feed text from randomly built player names. GetActivities calls
 * InializeActivityTicker on first use, which fills the syllable, suffix and predefined-name tables
 * and then builds a pool of 100 names with CreateNewName. Feed entries only draw from that pool,
 * and all of this state is static and shared. All randomness comes from UnityEngine.Random, whose
 * integer Range excludes its upper bound.
 */
using System.Collections.Generic;
using UnityEngine;

// Just contains static helpers
public class ActivityTicker
{
    //********************************//
    // Naming
    //********************************//
    static List<string> firstNameSyllables;
    static List<string> lastNameSyllables;
    static List<string> nameSuffixes;

    static List<string> names;
    static string[] predefinedNames;

    /// <summary>
    /// Comma-separated source for predefinedNames, split once during initialization, so each name
    /// here must be separated by a single comma.
    /// </summary>
    static string predefinedNamesTemplate = "Miyoko,Gathers,Magdalen,Rydberg,Damian,Yeoman,Jasper,Neri,Caitlyn,Barrick,Yetta,Couture,Jeanelle,Mennenga,Karlene,Shults,Ciera,Lipton,Zella,Hottinger,Clara,Rathbun,Irvin,Wilcoxson,Rebecka,Minto,Percy,Cockrell,Teodora,Tilman,Toi,Milliner,Assunta,Curington,Onita,Steiner,Lucius,Sternberg,Senaida,Cashion,Marquitta,Carneal,Alexandra,Dame,Mechelle,Wafer,Delores,Cella,Ike,Swartwood,Sharyn,Smeltzer,Latesha,Pressey,Grover,Cabaniss,Herman,Alvis,Kasie,Sweeting,China,Ferro,Aurore,Stoke,Vada,Fisher,Andres,Mondor,Kristi,Biondo,Marlon,Warnock,Drusilla,Hollier,Lino,Melillo,Stefan,Rembert,Idalia,Wesely,Rhiannon,Rowsey,Grisel,Cubbage,Fonda,Lehmkuhl,Eula,Pontbriand,Mariella,Guerrant,Marlen,Houser,Susanna,Godoy,Tracie,Laub,Valrie,Bednar,Karan,Mariano,Rodrick,Calder,Harvey,Kelemen,Collene,Yzaguirre,Sachiko,Reels,Jake,Hoerr,Jacquline,Hochman,Darcy,Wilhelm,Tobi,Fontanez,Noel,Frisch,Charlie,Villani,Thomasina,Jeff,Luna,Weinmann,Rae,Benge,Deadra,Lobdell,Odessa,Barclay,Camelia,Yanez,Shonda,Leitch,Angeles,Mayse,Cynthia,Polley,Zoraida,Forshee,Leonia,Moschella,Johnie,Stille,Angelyn,Freer,Florence,Reza,Betty,Tesch,Dorthey,Echols,Shamika,Hattaway,Booker,Woolbright,Marvin,Beliveau,Georgina,Radice,Lavonna,Chiodo,Robbin,Laubscher,Tiffanie,Vanasse,Veola,Watts,Clark,Laven,Rex,Beck,Brendon,Stockman,Ester,Pinero,Daryl,Atencio,Natosha,Schaner,Rosena,Mcbeath,Joni,Blackwater,Columbus,Mey,Bettyann,Mcleroy,Sharyl,Acedo,Jessia,Vise,Eusebia,Coelho,Lonnie,Burkart,Felica,Mooneyham,Tammara,Chavarin";

    /// <summary>
    /// The tables must be filled before the name loop, because CreateNewName reads predefinedNames
    /// and both syllable lists. Calling this again replaces the pool with new names.
    /// </summary>
    public static void InializeActivityTicker()
    {

        lastNameSyllables = new List<string>();
        lastNameSyllables.Add("malo");
        lastNameSyllables.Add("zak");
        lastNameSyllables.Add("abo");
        lastNameSyllables.Add("wonk");

        firstNameSyllables = new List<string>();
        firstNameSyllables.Add("mon");
        firstNameSyllables.Add("fay");
        firstNameSyllables.Add("shi");
        firstNameSyllables.Add("zag");
        firstNameSyllables.Add("blarg");
        firstNameSyllables.Add("rash");
        firstNameSyllables.Add("izen");

        nameSuffixes = new List<string>();
        nameSuffixes.Add("son");
        nameSuffixes.Add("li");
        nameSuffixes.Add("ssen");
        nameSuffixes.Add("kor");

        predefinedNames = predefinedNamesTemplate.Split(',');

        //Create a bunch of names to use first
        names = new List<string>();
        // The pool size caps how many distinct names the feed can show, since GetActivities never
        // creates names itself.
        for (int i = 0; i < 100; i++)
        {
            string newName = CreateNewName();

            names.Add(newName);
        }
    }

    /// <summary>
    /// Joins count random entries into one string. A count of zero or less returns an empty string.
    /// </summary>
    public static string GetActivities(int count = 10)
    {
        // lastNameSyllables serves as the initialized flag because InializeActivityTicker assigns
        // it before anything else.
        if (lastNameSyllables == null)
        {
            InializeActivityTicker();
        }


        string str = string.Empty;

        for (int i = 0; i < count; i++)
        {
            string name = names[Random.Range(0, names.Count)];
            // Roll is 0 to 4: 0-1 gives a win (40%), 2-3 gives a goal (40%) and 4 gives overtime
            // or shootout (20%).
            int roll = Random.Range(0, 5);

            if (roll < 2)
            {
                int win = Random.Range(1, 4);
                // Win is 1 to 3. The other score is win minus 1 to 4, clamped at 0, so the first
                // score always exceeds the second; for example, win 3 with a draw of 1 gives 3:1.
                str += name + " just won " + win + ":" + Mathf.Max(0, win - Random.Range(0, 4) - 1);
            }
            else if (roll < 4)
            {
                //Goal
                int goal = Random.Range(1, 8);
                // Goal is 1 to 7, so only 1, 2 and 3 need their own suffix and 4 to 7 keep "th".
                string suffex = "th";
                if (goal == 1) suffex = "st";
                if (goal == 2) suffex = "nd";
                if (goal == 3) suffex = "rd";

                str += name + " just scored his " + goal + suffex + " goal";
            }
            else if (roll == 4)
            {
                //Overtime
                str += name + " reached " + ((Random.Range(0, 2) != 0) ? "overtime" : "shootout");
            }

            // Padding goes only between entries, so the string has no trailing gap.
            if (i != count - 1)
            {
                str += "                ";
            }

        }

        return str;
    }

    /// <summary>
    /// Each of the 16 characters is drawn independently from the hex digits, so repeats are
    /// possible, and the result always has the fixed prefix.
    /// </summary>
    public static string RandomGuestString()
    {
        string playerId = string.Empty;
        string randomString = "0123456789ABCDEF";
        for (int i = 0; i < 16; i++)
        {
            playerId += randomString[UnityEngine.Random.Range(0, randomString.Length)];
        }
        return "玩家_" + playerId;
    }

    /// <summary>
    /// A guest string is chosen 20% of the time and returned early, so it never gets the trailing
    /// number. Of the rest, 80% are predefined and 20% are syllable-built, which is 64% and 16%
    /// overall.
    /// </summary>
    public static string CreateNewName()
    {
        string name = string.Empty;

        if (Random.Range(0, 100) < 20)
        {
            name = RandomGuestString();
            return name;
        }

        //80% chance of a predefined name
        if (Random.Range(0, 100) < 80)
        {
            name = predefinedNames[Random.Range(0, predefinedNames.Length)];

            // Half of the predefined picks get a second name, which may repeat the first.
            if (Random.Range(0, 100) < 50)
            {
                name += " " + predefinedNames[Random.Range(0, predefinedNames.Length)];
            }
        }
        else
        {

            int i;
            string firstName = string.Empty;
            // First names have 2 or 3 syllables; for example, mon plus zag gives monzag, which
            // becomes Monzag below.
            int firstSyllableCount = UnityEngine.Random.Range(2, 4);
            for (i = 0; i < firstSyllableCount; i++)
            {
                firstName +=

                    firstNameSyllables[UnityEngine.Random.Range(0, firstNameSyllables.Count)];
            }

            string firstNameInitial = string.Empty;
            // Splits off the first character, uppercases it and rejoins it, so only the first
            // letter changes case.
            firstNameInitial = firstName.Substring(0, 1);
            firstName = firstName.Remove(0, 1);
            firstNameInitial = firstNameInitial.ToUpper();
            firstName = firstNameInitial + firstName;

            string lastName = string.Empty;
            // Last names have 1 or 2 syllables.
            int lastSyllableCount = UnityEngine.Random.Range(1, 3);
            for (i = 0; i < lastSyllableCount; i++)
            {
                lastName +=

                    lastNameSyllables[UnityEngine.Random.Range(0, lastNameSyllables.Count)];
            }

            string lastNameInitial = string.Empty;
            lastNameInitial = lastName.Substring(0, 1);
            lastName = lastName.Remove(0, 1);
            lastNameInitial = lastNameInitial.ToUpper();
            lastName = lastNameInitial + lastName;

            // The roll falls into four equal bands, and two of them yield the last name alone, so
            // half of syllable-built names are a single word.
            int roll = Random.Range(0, 100);
            if (roll < 25)
            {
                name = firstName + " " + lastName;
            }
            else if (roll < 50) //Mononym
            {
                name = lastName;
            }
            else if (roll < 75)
            {
                // The suffix attaches directly to the last name; for example, Shimon, Zak and son
                // give Shimon Zakson.
                name = firstName + " " + lastName + nameSuffixes[UnityEngine.Random.Range(0, nameSuffixes.Count)];
            }
            else
            {
                name = lastName;
            }
        }

        // A fifth of non-guest names get a number from 0 to 19 appended with no space, for example
        // Percy7.
        if (Random.Range(0, 100) < 20)
        {
            name += string.Empty + Random.Range(0, 20);
        }

        return name;
    }
}

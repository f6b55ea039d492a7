/*
 * Holds the row shapes that the JSON from the PHP queries deserializes into, and the mysqli script
 * templates that MySQLDBConnection fills with String.Format. In every template, {{ and }} come out
 * as single PHP braces after formatting.
 */
namespace MAMPCore.Utility.MySQLModel
{
    public class MySQLDatabase
    {
        /// <summary>
        /// Named to match the Database key of each row returned by show databases, so Json.NET
        /// fills it by name.
        /// </summary>
        public string Database { get; set; }
    }

    public class MySQLTable
    {
        public string tablename { get; set; }
    }

    /// <summary>
    /// password, database, port, query
    /// </summary>
    public class MySQLiPHPConstants
    {
        public MySQLiPHPConstants() { }

        /// <summary>
        /// Placeholders: {0} password, {1} database, {2} port, {3} query. The text goes to php -r
        /// as one double-quoted argument, so each PHP double quote is written doubled. The rows
        /// print as a JSON array of column-to-value objects.
        /// </summary>
        public static string selectPHPWithDatabaseAsString = "$con=mysqli_connect(\"\"localhost\"\",\"\"root\"\",\"\"{0}\"\",\"\"{1}\"\", {2});" +
                "if (mysqli_connect_errno())" +
                "  {{" +
                "  echo \"\"Failed to connect to MySQL: \"\" . mysqli_connect_error();" +
                "  }}" +
                "$sth = mysqli_query($con,\"\"{3}\"\");" +
                "$rows = array();" +
                "while($r = mysqli_fetch_assoc($sth)) {{" +
                "    $rows[] = $r;" +
                "}}" +
                "print json_encode($rows);" +
                "mysqli_close($con);";

        /// <summary>
        /// Same as the template above, but it always connects to the mysql database: {0} password,
        /// {1} port, {2} query.
        /// </summary>
        public static string selectPHPNoDatabaseAsString = "$con=mysqli_connect(\"\"localhost\"\",\"\"root\"\",\"\"{0}\"\", \"\"mysql\"\", {1});" +
                "if (mysqli_connect_errno())" +
                "  {{" +
                "  echo \"\"Failed to connect to MySQL: \"\" . mysqli_connect_error();" +
                "  }}" +
                "$sth = mysqli_query($con,\"\"{2}\"\");" +
                "$rows = array();" +
                "while($r = mysqli_fetch_assoc($sth)) {{" +
                "    $rows[] = $r;" +
                "}}" +
                "print json_encode($rows);" +
                "mysqli_close($con);";

        /// <summary>
        /// A PHP file that runs one statement returning no rows: password and query as PHP
        /// literals, port; it prints nothing but the error when the statement fails.
        /// </summary>
        public static string executePHPNoDatabase =
            "<?php\r\nmysqli_report(MYSQLI_REPORT_OFF);\r\n" +
            "$con=mysqli_connect(\"localhost\",\"root\",{0}, \"mysql\", {1});\r\n" +
            "if (mysqli_connect_errno())\r\n  {{\r\n  echo \"Failed to connect to MySQL: \" . mysqli_connect_error();\r\n  exit(1);\r\n  }}\r\n" +
            "if (!mysqli_query($con,{2}))\r\n  {{\r\n  echo mysqli_error($con);\r\n  }}\r\n" +
            "mysqli_close($con);\r\n";

        /// <summary>
        /// A whole file with its own &lt;?php tag, run with php -f: {0} password, {1} port, {2}
        /// statement. After the statement it runs FLUSH PRIVILEGES, then prints the rows of the
        /// statement's result as JSON.
        /// </summary>
        public static string selectPHPNoDatabaseChangeUserPassword = 
            "\r\n\r\n<?php $con=mysqli_connect(\"localhost\",\"root\",\"{0}\", \"mysql\", {1});\r\n" +
        "\r\nif (mysqli_connect_errno())\r\n  {{\r\n  echo \"Failed to connect to MySQL: \" . mysqli_connect_error();\r\n  }}\r\n" +
        "\r\n\r\n\r\n$sth = mysqli_query($con,\"{2}\");\r\n" +
        "mysqli_query($con,\"FLUSH PRIVILEGES;\");" +
        "\r\n$rows = array();" +
        "\r\n\r\nwhile($r = mysqli_fetch_assoc($sth)) {{\r\n    $rows[] = $r;\r\n}}" +
        "\r\nprint json_encode($rows);\r\n" +
        "\r\nmysqli_close($con);\r\n?>\r\n";        
    }    
}

// Stand-in for SQL Server, which does not run here: an ADO.NET provider over SQLite
// (Mono.Data.Sqlite), with the T-SQL functions that the page calls.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

public sealed class SqlServerFactory : DbProviderFactory
{
    public static readonly SqlServerFactory Instance = new SqlServerFactory();

    static SqlServerFactory()
    {
        foreach (Type t in new Type[] { typeof(GetDate), typeof(DateAdd), typeof(DateDiff), typeof(ConvertTo), typeof(Left) })
            SqliteFunction.RegisterFunction(t);
    }
    public override DbConnection CreateConnection() { return new SqliteConnection(); }
    public override DbDataAdapter CreateDataAdapter() { return new SqlServerDataAdapter(); }
}

// Rewrites what SQLite cannot read: CONVERT(varchar, LEFT( and + beside a string.
public class SqlServerDataAdapter : DbDataAdapter
{
    protected override int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable, IDbCommand command, CommandBehavior behavior)
    {
        string sql = Regex.Replace(command.CommandText, @"(?i)\b(CONVERT|DATEADD|DATEDIFF)\((\w+),", "$1('$2',");
        sql = Regex.Replace(sql, @"(?i)\bLEFT\(", "\"LEFT\"(");
        command.CommandText = Regex.Replace(sql, @"\+(?=\s*')|(?<='\s*)\+", "||");
        return base.Fill(dataSet, startRecord, maxRecords, srcTable, command, behavior);
    }
}

// NULL in gives NULL out; a date is text, or a number of days from 1900-01-01.
public abstract class TSqlFunction : SqliteFunction
{
    public override object Invoke(object[] args)
    {
        return Array.IndexOf(args, DBNull.Value) < 0 ? Call(args) : DBNull.Value;
    }
    protected abstract object Call(object[] args);
    protected static DateTime Date(object o)
    {
        return o is string ? DateTime.Parse((string)o, CultureInfo.InvariantCulture) : new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(o));
    }
}

[SqliteFunction(Name = "GETDATE", Arguments = 0)]
public class GetDate : TSqlFunction
{
    protected override object Call(object[] args) { return DateTime.Now; }
}

[SqliteFunction(Name = "DATEADD", Arguments = 3)] // DATEADD(s, n, d): seconds only
public class DateAdd : TSqlFunction
{
    protected override object Call(object[] args) { return Date(args[2]).AddSeconds(Convert.ToDouble(args[1])); }
}

[SqliteFunction(Name = "DATEDIFF", Arguments = 3)] // DATEDIFF(s, d1, d2): second boundaries crossed
public class DateDiff : TSqlFunction
{
    protected override object Call(object[] args) { return Date(args[2]).Ticks / TimeSpan.TicksPerSecond - Date(args[1]).Ticks / TimeSpan.TicksPerSecond; }
}

[SqliteFunction(Name = "CONVERT", Arguments = -1)] // CONVERT(varchar|integer, x[, 114])
public class ConvertTo : TSqlFunction
{
    protected override object Call(object[] args)
    {
        if (((string)args[0]).ToLower() == "integer")
            return (long)Convert.ToDouble(args[1], CultureInfo.InvariantCulture);
        if (args.Length > 2 && Convert.ToInt32(args[2]) == 114)
            return Date(args[1]).ToString("HH:mm:ss:fff", CultureInfo.InvariantCulture);
        // No 30-character cut is applied, unlike SQL Server's CONVERT(varchar, ...) without a
        // length, and style numbers other than 114 are ignored.
        return Convert.ToString(args[1], CultureInfo.InvariantCulture);
    }
}

[SqliteFunction(Name = "LEFT", Arguments = 2)]
public class Left : TSqlFunction
{
    protected override object Call(object[] args)
    {
        string s = args[0].ToString();
        return s.Substring(0, Math.Min(s.Length, Convert.ToInt32(args[1])));
    }
}

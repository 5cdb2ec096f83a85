// Stand-in for SQL Server, which can't be had here: a small TDS 7.4 server on 127.0.0.1 that hands
// every statement, with its parameters' values, to PostgreSQL through Npgsql, and PostgreSQL does the
// real work. Rows come back as result sets, counts in DONE, a PostgreSQL error as a TDS error. What the
// program's SQL needs and PostgreSQL lacks is translated in Cevir, or made in ../erp.sql.
// Wire facts: ../shared/tds-notes.md. Use: SqlSunucu <port> <Npgsql connection string>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

TcpListener dinleyici = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
dinleyici.Start();
while (true)
{
    TcpClient istemci = await dinleyici.AcceptTcpClientAsync();
    _ = Task.Run(() => Tds.Oturum(istemci, args[1]));
}

static class Tds
{
    // LCID 0x0409, case-insensitive: the client matches column names by it.
    static readonly byte[] Harmanlama = { 0x09, 0x04, 0xd0, 0x00, 0x34 };

    public static void Oturum(TcpClient istemci, string pgBaglanti)
    {
        using NetworkStream akis = istemci.GetStream();
        using NpgsqlConnection db = new NpgsqlConnection(pgBaglanti);
        try
        {
            db.Open();
            while (true)
            {
                (byte tip, byte[] veri) = MesajOku(akis);
                List<byte> cevap = new List<byte>();
                if (tip == 0x12)
                {
                    // VERSION 15.0.2000, ENCRYPTION 02: not supported, so no TLS.
                    cevap.AddRange(new byte[] { 0, 0, 0x0b, 0, 6, 1, 0, 0x11, 0, 1, 0xff, 0x0f, 0, 0x07, 0xd0, 0, 0, 2 });
                }
                else if (tip == 0x10)
                {
                    // Any login is accepted: the login message is never read, so no user or
                    // password is checked, unlike SQL Server.
                    cevap.AddRange(new byte[] { 0xe3, 8, 0, 7, 5 });
                    cevap.AddRange(Harmanlama);
                    cevap.Add(0);
                    byte[] ad = Encoding.Unicode.GetBytes("SqlSunucu");
                    cevap.Add(0xad);
                    cevap.AddRange(BitConverter.GetBytes((short)(10 + ad.Length)));
                    cevap.AddRange(new byte[] { 1, 0x74, 0, 0, 4, (byte)(ad.Length / 2) });
                    cevap.AddRange(ad);
                    cevap.AddRange(new byte[] { 0x0f, 0, 0x07, 0xd0 });
                    Done(cevap, 0, 0, 0);
                }
                else if (tip == 0x01)
                {
                    int p = BitConverter.ToInt32(veri, 0);
                    Calistir(db, Encoding.Unicode.GetString(veri, p, veri.Length - p), new List<NpgsqlParameter>(), cevap);
                }
                else if (tip == 0x03)
                {
                    RpcCalistir(db, veri, cevap);
                }
                else if (tip == 0x06)
                {
                    Done(cevap, 0x20, 0, 0);
                }
                Gonder(akis, cevap);
            }
        }
        catch (Exception e) when (e is IOException || e is EndOfStreamException || e is SocketException)
        {
        }
    }

    static (byte, byte[]) MesajOku(Stream akis)
    {
        MemoryStream veri = new MemoryStream();
        byte[] baslik = new byte[8];
        do
        {
            akis.ReadExactly(baslik);
            byte[] parca = new byte[(baslik[2] << 8 | baslik[3]) - 8];
            akis.ReadExactly(parca);
            veri.Write(parca);
        } while ((baslik[1] & 1) == 0);
        return (baslik[0], veri.ToArray());
    }

    static void Gonder(Stream akis, List<byte> cevap)
    {
        byte[] veri = cevap.ToArray();
        int i = 0;
        byte sira = 1;
        do
        {
            int n = Math.Min(4088, veri.Length - i);
            byte[] paket = new byte[n + 8];
            paket[0] = 4;
            paket[1] = (byte)(i + n >= veri.Length ? 1 : 0);
            paket[2] = (byte)((n + 8) >> 8);
            paket[3] = (byte)(n + 8);
            paket[6] = sira++;
            Array.Copy(veri, i, paket, 8, n);
            akis.Write(paket);
            i += n;
        } while (i < veri.Length);
    }

    static void Done(List<byte> cevap, ushort durum, ushort komut, long sayi)
    {
        cevap.Add(0xfd);
        cevap.AddRange(BitConverter.GetBytes(durum));
        cevap.AddRange(BitConverter.GetBytes(komut));
        cevap.AddRange(BitConverter.GetBytes(sayi));
    }

    /// <summary>
    /// sp_executesql: the statement, its declarations (skipped), then the parameters. Text goes to
    /// PostgreSQL untyped, so that it takes the type of what it meets, as SQL Server converts it.
    /// </summary>
    static void RpcCalistir(NpgsqlConnection db, byte[] veri, List<byte> cevap)
    {
        int p = BitConverter.ToInt32(veri, 0) + 6;
        List<NpgsqlParameter> parametreler = new List<NpgsqlParameter>();
        while (p < veri.Length)
        {
            string ad = Encoding.Unicode.GetString(veri, p + 1, veri[p] * 2);
            p += 1 + veri[p] * 2 + 1;
            byte tur = veri[p++];
            object deger = DBNull.Value;
            if (tur == 0xe7 || tur == 0x63)
            {
                bool plp = tur == 0xe7 && BitConverter.ToUInt16(veri, p) == 0xffff;
                p += tur == 0xe7 ? 7 : 9;
                StringBuilder metin = new StringBuilder();
                if (plp)
                {
                    p += 8;
                    for (int n; (n = BitConverter.ToInt32(veri, p)) > 0; p += 4 + n)
                    {
                        metin.Append(Encoding.Unicode.GetString(veri, p + 4, n));
                    }
                    p += 4;
                }
                else
                {
                    int n = tur == 0x63 ? BitConverter.ToInt32(veri, p) : BitConverter.ToUInt16(veri, p);
                    p += tur == 0x63 ? 4 : 2;
                    if (n == 0xffff && tur == 0xe7)
                    {
                        metin = null;
                    }
                    else
                    {
                        metin.Append(Encoding.Unicode.GetString(veri, p, n));
                        p += n;
                    }
                }
                if (metin != null)
                {
                    deger = metin.ToString();
                }
            }
            else
            {
                // INTN (26) and FLTN (6d): a size byte, then the value's length and bytes.
                int n = veri[p + 1];
                p += 2;
                if (n > 0)
                {
                    deger = tur == 0x6d
                        ? (n == 4 ? BitConverter.ToSingle(veri, p) : BitConverter.ToDouble(veri, p))
                        : (n == 8 ? BitConverter.ToInt64(veri, p) : n == 4 ? BitConverter.ToInt32(veri, p) : n == 2 ? BitConverter.ToInt16(veri, p) : (object)veri[p]);
                }
                p += n;
            }
            NpgsqlParameter parametre = new NpgsqlParameter(ad, deger);
            if (deger is string)
            {
                parametre.NpgsqlDbType = NpgsqlDbType.Unknown;
            }
            parametreler.Add(parametre);
        }
        Calistir(db, (string)parametreler[0].Value, parametreler.Skip(2).ToList(), cevap);
    }

    /// <summary>
    /// The only T-SQL that PostgreSQL lacks in the program's own statements and schema.
    /// </summary>
    static string Cevir(string sql)
    {
        sql = Regex.Replace(sql, @"IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "GENERATED BY DEFAULT AS IDENTITY", RegexOptions.IgnoreCase);
        // Every varchar and nvarchar column becomes citext whatever its length, so a value too
        // long for its column is stored whole here, where SQL Server rejects it.
        return Regex.Replace(sql, @"\bn?varchar\s*\(\s*(\d+|max)\s*\)", "citext", RegexOptions.IgnoreCase);
    }

    static void Calistir(NpgsqlConnection db, string sql, List<NpgsqlParameter> parametreler, List<byte> cevap)
    {
        List<byte> sonuc = new List<byte>();
        try
        {
            using NpgsqlCommand komut = new NpgsqlCommand(Cevir(sql), db);
            komut.Parameters.AddRange(parametreler.ToArray());
            using NpgsqlDataReader okuyucu = komut.ExecuteReader();
            do
            {
                if (okuyucu.FieldCount > 0)
                {
                    SonucYaz(okuyucu, sonuc);
                }
            } while (okuyucu.NextResult());
            okuyucu.Close();
            Done(sonuc, (ushort)(okuyucu.RecordsAffected >= 0 ? 0x10 : 0), 0xc3, Math.Max(okuyucu.RecordsAffected, 0));
        }
        catch (Exception e)
        {
            sonuc.Clear();
            byte[] mesaj = Encoding.Unicode.GetBytes(e is PostgresException pe ? pe.MessageText : e.Message);
            byte[] sunucu = Encoding.Unicode.GetBytes("SqlSunucu");
            sonuc.Add(0xaa);
            sonuc.AddRange(BitConverter.GetBytes((ushort)(4 + 1 + 1 + 2 + mesaj.Length + 1 + sunucu.Length + 1 + 4)));
            // Every error goes out as number 50000 whatever went wrong, while SQL Server gives
            // each error its own number.
            sonuc.AddRange(BitConverter.GetBytes(50000));
            sonuc.AddRange(new byte[] { 1, 0x10 });
            sonuc.AddRange(BitConverter.GetBytes((ushort)(mesaj.Length / 2)));
            sonuc.AddRange(mesaj);
            sonuc.Add((byte)(sunucu.Length / 2));
            sonuc.AddRange(sunucu);
            sonuc.AddRange(new byte[] { 0, 0, 0, 0, 0 });
            Done(sonuc, 2, 0, 0);
        }
        cevap.AddRange(sonuc);
    }

    /// <summary>
    /// One result set: whole numbers as int or bigint, other numbers as float, the rest as
    /// nvarchar(4000) text.
    /// </summary>
    static void SonucYaz(NpgsqlDataReader okuyucu, List<byte> sonuc)
    {
        char[] turler = new char[okuyucu.FieldCount];
        sonuc.Add(0x81);
        sonuc.AddRange(BitConverter.GetBytes((ushort)turler.Length));
        for (int i = 0; i < turler.Length; i++)
        {
            Type t = okuyucu.GetFieldType(i);
            // Dates and every other non-numeric type come back as text, and decimals as float,
            // unlike SQL Server, which sends each column in its own type.
            turler[i] = t == typeof(int) || t == typeof(short) ? 'i' : t == typeof(long) ? 'l' : t == typeof(double) || t == typeof(float) || t == typeof(decimal) ? 'f' : 's';
            sonuc.AddRange(new byte[] { 0, 0, 0, 0, 9, 0 });
            sonuc.AddRange(turler[i] == 'i' ? new byte[] { 0x26, 4 } : turler[i] == 'l' ? new byte[] { 0x26, 8 } : turler[i] == 'f' ? new byte[] { 0x6d, 8 } : new byte[] { 0xe7, 0x40, 0x1f });
            if (turler[i] == 's')
            {
                sonuc.AddRange(Harmanlama);
            }
            byte[] ad = Encoding.Unicode.GetBytes(okuyucu.GetName(i));
            sonuc.Add((byte)(ad.Length / 2));
            sonuc.AddRange(ad);
        }
        long satir = 0;
        while (okuyucu.Read())
        {
            sonuc.Add(0xd1);
            for (int i = 0; i < turler.Length; i++)
            {
                object deger = okuyucu.GetValue(i);
                if (turler[i] == 's')
                {
                    byte[] metin = Encoding.Unicode.GetBytes(Convert.ToString(deger, CultureInfo.InvariantCulture));
                    sonuc.AddRange(deger is DBNull ? new byte[] { 0xff, 0xff } : BitConverter.GetBytes((ushort)metin.Length));
                    sonuc.AddRange(metin);
                }
                else if (deger is DBNull)
                {
                    sonuc.Add(0);
                }
                else
                {
                    byte[] sayi = turler[i] == 'i' ? BitConverter.GetBytes(Convert.ToInt32(deger)) : turler[i] == 'l' ? BitConverter.GetBytes(Convert.ToInt64(deger)) : BitConverter.GetBytes(Convert.ToDouble(deger));
                    sonuc.Add((byte)sayi.Length);
                    sonuc.AddRange(sayi);
                }
            }
            satir++;
        }
        Done(sonuc, 0x11, 0xc1, satir);
    }
}

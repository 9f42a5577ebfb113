/*
 * Turns Shift_JIS CSV data, read from a file or from a string, into a dictionary of rows keyed by
 * the first column. Each row maps header names to field values. The first record is read as the
 * header, and columns with an empty header are dropped. In fields, CRLF becomes LF and spaces
 * become underscores. ParserText writes its string to a temporary file and then runs the same loop
 * over it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualBasic.FileIO; //csvファイルの操作
using System.Text.RegularExpressions;//文字列を置換する2

class CSVParser
{
    //指定したファイルのcsvパーサー
    public Dictionary<string, Dictionary<string, string>> parser(string filename)
    {
        // Example: header id,name,,hp and row a1,Big Cat,x,5 give "a1" -> {id: a1, name: Big_Cat,
        // hp: 5}.
        Dictionary<string, Dictionary<string, string>> parsed = new Dictionary<string, Dictionary<string, string>>();
        using (TextFieldParser parser = new TextFieldParser(filename, Encoding.GetEncoding("Shift_JIS")))
        {
            parser.TextFieldType = FieldType.Delimited;
            parser.SetDelimiters(",");

            bool headder = true;//ヘッダだったらtrue
            string[] headders = null;//ヘッダ

            string primarykey = "";//主キー

            while (!parser.EndOfData)
            {
                //one line loaded
                Dictionary<string, string> data = new Dictionary<string, string>();//データ

                // The header flag is cleared after the first record, so every later record is
                // parsed as data.
                if (headder == true)
                {
                    headders = parser.ReadFields();//ヘッダー
                    headder = false;
                }
                else
                {
                    string[] fields = parser.ReadFields();//1行分のデータ
                    int count = 0;
                    // A row with fewer fields than headers simply lacks the trailing keys.
                    foreach (string field in fields)
                    {
                        // Skipping still increments count so fields stay aligned with their
                        // headers.
                        if (headders[count] == "")
                        {
                            count++;
                            continue;
                        }
                        string newfield = field;
                        //置換機能
                        newfield = newfield.Replace("\r\n", "\n");
                        // Every space becomes an underscore, including spaces inside quoted
                        // fields.
                        newfield = newfield.Replace(" ", "_");

                        if (count == 0)
                        {
                            primarykey = newfield;
                        }



                        // A repeated header name makes Dictionary.Add throw ArgumentException.
                        data.Add(headders[count], newfield);
                        count++;
                    }

                    // Rows with an empty first field are skipped. Every row is skipped when the
                    // first header is empty, since primarykey is then never assigned. A repeated
                    // key makes parsed.Add throw ArgumentException.
                    if(primarykey == "") continue;
                    parsed.Add(primarykey, data);
                }
            }
            return parsed;
        }
    }

    //文字列からcsvを作る
    public Dictionary<string, Dictionary<string, string>> ParserText(string text)
    {
        Dictionary<string, Dictionary<string, string>> parsed = new Dictionary<string, Dictionary<string, string>>();

        //テンポラリにファイルを作成し、そのファイルからCSVを作る
        string tempfile = System.IO.Path.GetTempFileName();
        // The text is written out as Shift_JIS so TextFieldParser can read it back with the same
        // encoding. The file is deleted when the parser closes, even when parsing throws.
        System.IO.StreamWriter SW = new System.IO.StreamWriter(tempfile, false, Encoding.GetEncoding("shift_jis"));
        SW.Write(text);
        SW.Close();

        //ファイルからCSV作成
        using (TextFieldParser parser = new TextFieldParser(new System.IO.StreamReader(new System.IO.FileStream(tempfile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read, 4096, System.IO.FileOptions.DeleteOnClose), Encoding.GetEncoding("Shift_JIS"))))
        {
            parser.TextFieldType = FieldType.Delimited;
            parser.SetDelimiters(",");

            bool headder = true;//ヘッダだったらtrue
            string[] headders = null;//ヘッダ

            string primarykey = "";//主キー

            while (!parser.EndOfData)
            {
                //one line loaded
                Dictionary<string, string> data = new Dictionary<string, string>();//データ

                if (headder == true)
                {
                    headders = parser.ReadFields();//ヘッダー
                    headder = false;
                }
                else
                {
                    string[] fields = parser.ReadFields();//1行分のデータ
                    int count = 0;
                    foreach (string field in fields)
                    {
                        if (headders[count] == "")
                        {
                            count++;
                            continue;
                        }
                        string newfield = field;
                        //置換機能
                        newfield = newfield.Replace("\r\n", "\n");
                        newfield = newfield.Replace(" ", "_");

                        if (count == 0)
                        {
                            primarykey = newfield;
                        }



                        data.Add(headders[count], newfield);
                        count++;
                    }

                    if(primarykey == "") continue;
                    parsed.Add(primarykey, data);
                }
            }

            

        }

        return parsed;
    }
}

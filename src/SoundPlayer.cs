/*
 * Reads a sound table from an embedded CSV resource, loads each distinct audio file once into
 * DxLib sound memory, and maps each row key to its handle. The static constructor does this before
 * any member is first used. The play methods then look up a handle by key, set its volume from the
 * table and OptionSet, and play it once in the background or looped, as the ループ column says.
 */
using System.Collections.Generic;
using DxLibDLL;

namespace status10
{
    static class SoundPlayer
    {
        static Dictionary<string, Dictionary<string, string>> soundData;
        static Dictionary<string, int> soundHandle;
        static SoundPlayer()
        {
            soundHandle = new Dictionary<string, int>();
            CSVParser parser = new CSVParser();
            soundData = parser.ParserText(status10.Properties.Resources.sounddata);
            SoundLoad();
        }
        /// <summary>
        /// Rows naming a file already loaded reuse its handle, found through the local file-name
        /// map, so they share one playback: stopping one or changing its volume affects the others.
        /// </summary>
        static void SoundLoad()
        {
            Dictionary<string, int> sound = new Dictionary<string, int>();
            bool flag = false;
            foreach (var item in soundData)
            {
                foreach (var sameFileName in sound)
                {
                    if (sameFileName.Key == item.Value["ファイル名"])
                    {
                        soundHandle.Add(item.Key, sameFileName.Value);
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    flag = false;
                    continue;
                }

                var handle = DX.LoadSoundMem(item.Value["ファイル名"]);
                soundHandle.Add(item.Key, handle);
                sound.Add(item.Value["ファイル名"], handle);
            }
        }

        public static void SoundPlay(string name)
        {
            // Volumes are multiplied before dividing to keep integer precision: se_volume 80 and a
            // table volume of 50 give 255*80*50/10000 = 102.
            if (!bool.Parse(soundData[name]["ループ"]))
            {
                DX.ChangeVolumeSoundMem(255 * OptionSet.se_volume * int.Parse(soundData[name]["ボリューム"]) / 10000, soundHandle[name]);
                DX.PlaySoundMem(soundHandle[name], DX.DX_PLAYTYPE_BACK);
            }
            else
            {
                DX.ChangeVolumeSoundMem(255 * OptionSet.bgm_volume / 100, soundHandle[name]);
                DX.PlaySoundMem(soundHandle[name], DX.DX_PLAYTYPE_LOOP);
            }
        }
        public static void ChangeVolume(string name)
        {
            DX.ChangeVolumeSoundMem(255 * OptionSet.bgm_volume / 100, soundHandle[name]);
            DX.StopSoundMem(soundHandle[name]);
            // DX.FALSE as the top-position flag resumes from where the sound stopped instead of
            // restarting, so only the new volume takes effect.
            DX.PlaySoundMem(soundHandle[name], DX.DX_PLAYTYPE_LOOP, DX.FALSE);
        }
        public static void SoundPlay_LoopSE(string name)
        {
            DX.StopMusic();
            DX.ChangeVolumeSoundMem(255 * int.Parse(soundData[name]["ボリューム"]) / 100, soundHandle[name]);
            DX.PlaySoundMem(soundHandle[name], DX.DX_PLAYTYPE_LOOP);
        }
        public static void SoundStop(string name)
        {
            DX.StopSoundMem(soundHandle[name]);
        }
        public static void SoundStop()
        {
            DX.StopMusic();
        }
    }
}

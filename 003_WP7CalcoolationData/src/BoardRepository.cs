/*
 * Persists a single game Board in the application's isolated storage as DataContract XML, at one
 * fixed relative path. SaveBoard makes sure the folder exists and removes any earlier file before
 * handing off to Serialize, while RetrieveBoard reads it back through Deserialize.
 * PreviousGameExists and DeletePreviousGame only test for or remove that same file. Each public
 * call opens and disposes its own store, so the file itself is the only state shared between
 * calls.
 */
using System;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.IO;
using System.Windows;
using WP7Calcoolation.Core;

namespace WP7Calcoolation.Data {
    public class BoardRepository {
        /// <summary>
        /// Relative path inside the isolated store; its directory part, "DB", is created on first
        /// save.
        /// </summary>
        const string BOARD_FILE_PATH = "DB\\Board.txt";
        public static void SaveBoard(Board board) {
            Application.GetResourceStream(new Uri(BOARD_FILE_PATH, UriKind.Relative));
            using (var isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                var folderPath = Path.GetDirectoryName(BOARD_FILE_PATH);
                // For this path GetDirectoryName yields "DB"; the empty check covers a path with
                // no folder part.
                if (!string.IsNullOrEmpty(folderPath)) {
                    if (!isolatedStorage.DirectoryExists(folderPath)) {
                        isolatedStorage.CreateDirectory(folderPath);
                    }
                }
                if (isolatedStorage.FileExists(BOARD_FILE_PATH)) {
                    isolatedStorage.DeleteFile(BOARD_FILE_PATH);
                }
                Serialize(isolatedStorage, BOARD_FILE_PATH, board, typeof(Board));
            }
        }
        /// <summary>
        /// Returns null when no saved file exists; a file the serializer cannot read surfaces as
        /// its exception, not as null.
        /// </summary>
        public static Board RetrieveBoard() {
            Board board = null;
            Application.GetResourceStream(new Uri(BOARD_FILE_PATH, UriKind.Relative));
            using (var isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                if (isolatedStorage.FileExists(BOARD_FILE_PATH)) {
                    board = (Board)Deserialize(isolatedStorage, BOARD_FILE_PATH, typeof(Board));
                }

            }
            return board;
        }
        public static bool PreviousGameExists() {
            var returnValue = false;
            Application.GetResourceStream(new Uri(BOARD_FILE_PATH, UriKind.Relative));
            using (var isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                returnValue = isolatedStorage.FileExists(BOARD_FILE_PATH);
            }
            return returnValue;
        }
        /// <summary>
        /// Returns true only when a file existed and DeleteFile succeeded; any exception it throws
        /// is swallowed and reported as false.
        /// </summary>
        public static bool DeletePreviousGame() {
            var returnValue = false;
            Application.GetResourceStream(new Uri(BOARD_FILE_PATH, UriKind.Relative));
            using (var isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                if (isolatedStorage.FileExists(BOARD_FILE_PATH)) {
                    try {
                        isolatedStorage.DeleteFile(BOARD_FILE_PATH);
                        returnValue = true;
                    } catch {
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// FileMode.Create creates the file or truncates an existing one; disposing the stream
        /// before returning leaves the written XML complete on disk.
        /// </summary>
        public static void Serialize(IsolatedStorageFile isolatedStorage, string path, object obj, Type type) {
            using (IsolatedStorageFileStream file = isolatedStorage.OpenFile(path, FileMode.Create, FileAccess.Write)) {
                DataContractSerializer serializer = new DataContractSerializer(type);
                serializer.WriteObject(file, obj);
            }
        }
        /// <summary>
        /// FileMode.Open throws if the file is missing, so callers check FileExists first; the
        /// caller casts the result to the type passed in.
        /// </summary>
        public static object Deserialize(IsolatedStorageFile isolatedStorage, string path, Type type) {
            object retval = null;
            using (IsolatedStorageFileStream file = isolatedStorage.OpenFile(path, FileMode.Open, FileAccess.Read)) {
                DataContractSerializer serializer = new DataContractSerializer(type);
                retval = serializer.ReadObject(file);
            }
            return retval;
        }
    }
}

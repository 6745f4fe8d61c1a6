/*
 * Passes strings between processes through a named memory-mapped file guarded by a named mutex. A
 * writer puts one record at the start of the shared memory: a "<Message>" marker, an id taken from
 * the clock, a chunk of text and an end-of-message flag. It then polls until a reader replaces the
 * marker with "</Message>" and the same id. ReadAsync runs a polling thread that joins chunks
 * until the end flag arrives, hands the complete text to a handler on its own thread, and writes
 * that acknowledgement. Text longer than MaxLength is split into chunks, and each chunk is written
 * only after the previous one has been acknowledged.
 */
namespace Helpers.Extensions {
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.IO.MemoryMappedFiles;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text;
    using System.Threading;

    public class StringMemory : IDisposable {
        
        private bool _isDisposed = false;
        /// <summary>
        /// The read loop runs while this is true; Dispose or a caller clearing it stops the loop at
        /// its next check.
        /// </summary>
        private bool _isReadAsyncEnabled = true;
        private MemoryMappedFile _memoryMappedFile;
        /// <summary>
        /// Derived from the memory name, so every process using the same name shares the same
        /// mutex.
        /// </summary>
        private string _mutexName = null;
        private string _name;
        private int _maxLength;
        /// <summary>
        /// Static, so writes from every StringMemory instance in this process are serialized, not
        /// just writes to the same name.
        /// </summary>
        private static object _lockForWrite = new object();

        #region Properties

        public bool IsDisposed {
            get { return _isDisposed; }
        }

        public bool IsReadAsyncEnabled {
            get { return _isReadAsyncEnabled; }
            set { _isReadAsyncEnabled = value; }
        }

        public string Name {
            get { return _name; }
        }

        public int MaxLength {
            get { return _maxLength; }
        }

        #endregion

        #region Constructor

        public StringMemory(string name, int maxLength)
            : this(name, maxLength, false) {
        }

        /// <summary>
        /// A maxLength below 2 throws; with isGlobal the name gets the Global\ prefix unless it
        /// already has it, so instances in different Windows sessions share the memory.
        /// </summary>
        public StringMemory(string name, int maxLength, bool isGlobal) {
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullOrEmptyException("name"); }
            if (maxLength < 2) { throw new ArgumentOutOfRangeException("maxLength", "The minimum amount of memory that can be allocated is 2."); }
            if (isGlobal && !name.StartsWith(@"Global\", StringComparison.OrdinalIgnoreCase)) {
                name = @"Global\" + name;
            }
            _name = name;
            _mutexName = name + "Mutex";
            _maxLength = maxLength;

            // For example, a maxLength of 100 reserves 40 + 200 = 240 bytes; CreateOrOpen opens an
            // existing mapping of this name instead of making a new one.
            int memorySize = 40 + (maxLength * 2); //Two bytes must be allowed for each character.
            bool doesNotExist;
            var securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            var mutexSecurity = new MutexSecurity();
            // Grants full control to the world SID, so processes under other accounts can open and
            // wait on the mutex.
            mutexSecurity.AddAccessRule(new MutexAccessRule(securityIdentifier, MutexRights.FullControl, AccessControlType.Allow));
            // Created without taking ownership and disposed right after the mapping is created or
            // opened; the handles actually used for locking come from GetMutexSafely.
            using (var mutex = new Mutex(false, _mutexName, out doesNotExist, mutexSecurity)) {
                _memoryMappedFile = MemoryMappedFile.CreateOrOpen(
                    name,
                    memorySize,
                    MemoryMappedFileAccess.ReadWrite
                );
            }
        }

        #endregion

        #region Methods

        public void Dispose() {
            if (_isDisposed) { return; }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Marks the object disposed on the first call only; when disposing, it stops the read loop
        /// and releases the mapping.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (_isDisposed) { return; }
            _isDisposed = true;
            if (disposing) {
                _isReadAsyncEnabled = false;
                if (_memoryMappedFile != null) {
                    _memoryMappedFile.Dispose();
                    _memoryMappedFile = null;
                }
            }
        }

        /// <summary>
        /// Returns at once; the new thread is a foreground thread by default, so it keeps the
        /// process alive until the loop ends, for example after Dispose.
        /// </summary>
        public void ReadAsync(Action<string> messageHandler) {
            if (messageHandler == null) { throw new ArgumentNullException("messageHandler"); }
            var thread = new Thread(delegate() {
                using (var mutex = this.GetMutexSafely("ReadAsync(...)")) {
                    var messageBuilder = new StringBuilder();
                    // Each pass acquires the mutex inside the private ReadAsync and releases it
                    // here in finally, even after an early return or a swallowed exception; the 5
                    // ms sleep lets a writer take the mutex between polls.
                    while (_isReadAsyncEnabled) {
                        try {
                            this.ReadAsync(messageHandler, mutex, messageBuilder);
                        } catch (Exception exception) {
                            Trace.WriteLine("");
                            Trace.WriteLine("Eating an unhandled exception in 'StringMemory.ReadAsync(...)'");
                            Trace.WriteLine(exception.ToString());
                        } finally {
                            mutex.ReleaseMutex();
                        }
                        Thread.Sleep(5);
                    }
                }
            });
            thread.Name = "StringMemory.ReadAsync";
            thread.Start();
        }

        /// <summary>
        /// Blocks until it owns the mutex, then reads at most one record; the caller releases the
        /// mutex.
        /// </summary>
        private void ReadAsync(Action<string> messageHandler, Mutex mutex, StringBuilder messageBuilder) {
            MutexWaitOneSafely(mutex, Timeout.Infinite, "ReadAsync(...)");
            using (var memoryStream = _memoryMappedFile.CreateViewStream()) {
                // Compares the capacity of the view, not the amount written, with the marker's
                // size.
                if (memoryStream.Length < Encoding.Unicode.GetByteCount("<Message>")) {
                    return;
                }
                memoryStream.Seek(0, SeekOrigin.Begin);
                var startReader = new BinaryReader(memoryStream);
                // BinaryReader.ReadString reads a length-prefixed string, so untouched zeroed
                // memory reads as an empty string and fails the marker test, as does an
                // acknowledgement already written.
                string startMark = startReader.ReadString();
                if (startMark.Equals("<Message>", StringComparison.OrdinalIgnoreCase) == false) {
                    return;
                }
                long messageId = startReader.ReadInt64();
                // Chunks build up in the builder shared across passes until a record with the end
                // flag arrives.
                messageBuilder.Append(startReader.ReadString());
                bool isEndOfMessage = startReader.ReadBoolean();
                if (isEndOfMessage) {
                    string message = messageBuilder.ToString();
                    // The handler runs on its own thread, so a slow handler does not hold the
                    // mutex or delay the acknowledgement.
                    var thread = new Thread(() => messageHandler(message));
                    thread.Name = "StringMemory -> MessageHandlerThread";
                    thread.Start();
                    messageBuilder.Clear();
                    Trace.WriteLine("");
                    Trace.WriteLine("Message Received " + messageId.ToString(CultureInfo.InvariantCulture));
                    Trace.WriteLine(message);
                }
                // Overwrites the start of the record with "</Message>" and the same id; this tells
                // the writer the chunk was taken and stops the next pass from reading it again.
                var endWriter = new BinaryWriter(memoryStream);
                endWriter.Seek(0, SeekOrigin.Begin);
                endWriter.Write("</Message>");
                endWriter.Write(messageId);
                endWriter.Flush();
            }
        }

        /// <summary>
        /// Opens the named mutex, or creates it if no process has it, with the same world access
        /// rule; on AbandonedMutexException it traces and tries again every 100 ms until it
        /// succeeds.
        /// </summary>
        private Mutex GetMutexSafely(string sourceName) {
            while (true) {
                try {
                    bool doesNotExist;
                    var securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    var mutexSecurity = new MutexSecurity();
                    mutexSecurity.AddAccessRule(new MutexAccessRule(securityIdentifier, MutexRights.FullControl, AccessControlType.Allow));
                    return new Mutex(false, _mutexName, out doesNotExist, mutexSecurity);
                } catch (AbandonedMutexException exception) {
                    sourceName = sourceName ?? "";
                    Trace.WriteLine("");
                    Trace.WriteLine("Mutex abandoned exception in 'StringMemory." + sourceName + "'");
                    Trace.WriteLine(exception.ToString());
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Waits for ownership with the given timeout; on AbandonedMutexException it traces and
        /// waits again after 100 ms.
        /// </summary>
        private static void MutexWaitOneSafely(Mutex mutex, int millisecondsTimeout, string sourceName) {
            while (true) {
                try {
                    mutex.WaitOne(millisecondsTimeout);
                    return;
                } catch (AbandonedMutexException exception) {
                    sourceName = sourceName ?? "";
                    Trace.WriteLine("");
                    Trace.WriteLine("Mutex abandoned exception in 'StringMemory." + sourceName + " - Verify message'");
                    Trace.WriteLine(exception.ToString());
                }
                Thread.Sleep(100);
            }
        }

        public void Write(string text) {
            this.Write(text, default(TimeSpan?));
        }

        /// <summary>
        /// A null timeout waits indefinitely for each acknowledgement. For example, with MaxLength
        /// 4, "abcdefghij" is sent as "abcd", "efgh" and "ij", and only the last chunk has the end
        /// flag; an empty string is one record with the end flag set.
        /// </summary>
        public void Write(string text, TimeSpan? timeout) {
            if (text == null) { throw new ArgumentNullException("text"); }
            lock (_lockForWrite) {
                using (var mutex = this.GetMutexSafely("Write(...)")) {
                    int length = text.Length;
                    if (length <= _maxLength) {
                        this.Write(text, timeout, mutex, true);
                    } else {
                        for (int index = 0; index < length; index += _maxLength) {
                            bool isEndOfMessage = (length - index) <= _maxLength;
                            string substring = text.Substring(index, Math.Min(length - index, _maxLength));
                            this.Write(substring, timeout, mutex, isEndOfMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends one record and then waits for its acknowledgement, so the next chunk never
        /// overwrites one that has not been read yet.
        /// </summary>
        private void Write(string text, TimeSpan? timeout, Mutex mutex, bool isEndOfMessage) {
            // Each chunk gets its own id from the current tick count, and the acknowledgement must
            // echo it.
            var messageId = DateTime.Now.Ticks;
            // The loop always runs once: the record is written and the mutex released, whether the
            // write succeeds or throws.
            while (true) {
                try {
                    MutexWaitOneSafely(mutex, Timeout.Infinite, "Write(...)");
                    Trace.WriteLine("");
                    Trace.WriteLine("Message Sent " + messageId.ToString(CultureInfo.InvariantCulture));
                    Trace.WriteLine(text);
                    using (var memoryStream = _memoryMappedFile.CreateViewStream()) {
                        memoryStream.Seek(0, SeekOrigin.Begin);
                        var startWriter = new BinaryWriter(memoryStream);
                        startWriter.Write("<Message>");
                        startWriter.Write(messageId);
                        startWriter.Write(text);
                        startWriter.Write(isEndOfMessage);
                        startWriter.Flush();
                    }
                } finally {
                    mutex.ReleaseMutex();
                }
                break;
            }
            DateTime? expiresAtUtc = timeout.HasValue ? DateTime.Now + timeout : null;
            // Polls every 100 ms, taking the mutex for each check; with no timeout it loops until
            // the acknowledgement arrives.
            while (timeout.HasValue == false || DateTime.Now < expiresAtUtc.Value) {
                try {
                    MutexWaitOneSafely(mutex, Timeout.Infinite, "Write(...)");
                    using (var memoryStream = _memoryMappedFile.CreateViewStream()) {
                        if (memoryStream.Length >= Encoding.Unicode.GetByteCount("</Message>")) {
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            var endReader = new BinaryReader(memoryStream);
                            string endMark = endReader.ReadString();
                            if (endMark.Equals("</Message>", StringComparison.OrdinalIgnoreCase)) {
                                // An acknowledgement carrying a different id raises
                                // StringMemoryException instead of counting as confirmation.
                                if (messageId != endReader.ReadInt64()) {
                                    throw new StringMemoryException("The message confirmation returned the wrong message Id.");
                                }
                                return;
                            }
                        }
                    }
                } finally {
                    mutex.ReleaseMutex();
                }
                Thread.Sleep(100);
            }
            // Reached only when a timeout was given and it ran out before a matching
            // acknowledgement arrived.
            throw new TimeoutException("Unable to confirm that the memory message was sent before the timeout expired.");
        }

        #endregion
        
    }

}

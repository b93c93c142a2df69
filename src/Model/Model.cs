/*
 * Keeps a bindable list of parameter descriptions and the dependency objects that decide each
 * entry's visibility, enabled state and enabled style, and ties them to one main device plus an
 * optional second device reached through a separate interface. After Initialize, a one-shot 100 ms
 * timer re-arms itself after every pass: it runs the crawlers, reads each allowed parameter from
 * the device its access type selects, and recomputes all three flags. Edits, the install protocol
 * and the factory-dataset upload all go through the same Device field that the timer reads on its
 * own thread. The model can be saved as XML and loaded from an encrypted zip or a folder of XML
 * files, and folders of PDFs can be added as documentation groups.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Timers;

using System.IO;
using System.IO.Compression;

using System.Xml.Serialization;
using System.Windows.Forms;

using System.Security.Cryptography;
using System.Threading;

using HERMES.Interface;
using HERMES.Parametereditor;

using KLboxInbetriebnahme.Generic;


namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Only the members without XmlIgnore are serialized: CompleteParameterList,
    /// VisibilityDependencyList, IsService and IsOem. The device, interface, crawler and timer
    /// state is rebuilt at runtime through Initialize and InitializeHespDevice.
    /// </summary>
    public class Model
    {

        [XmlIgnore]
        public HERMESParaInterface ParaInterface;

        [XmlIgnore]
        public HERMESParaInterface SerialParaInterface;

        [XmlIgnore]
        public String SerialInterfacePortString;

        /// <summary>
        /// Main device. When it is null, the timer reports a lost connection, and the write and
        /// document methods do nothing.
        /// </summary>
        [XmlIgnore]
        private Device Device;

        /// <summary>
        /// Second device. Parameters with DeviceParameterAccessType 1 are read from it and written
        /// to it. While it is null, the timer skips reading those parameters.
        /// </summary>
        [XmlIgnore]
        private Device HespDevice;

        /// <summary>
        /// Runs with AutoReset off, so the next tick is only scheduled when the handler calls Start
        /// again. Two passes therefore never overlap.
        /// </summary>
        [XmlIgnore]
        private System.Timers.Timer UpdateProcessDataTimer;

        [XmlIgnore]
        private ParameterCrawler ParaCrawler;

        [XmlIgnore]
        private ParameterCrawler HespParaCrawler;


        /// <summary>
        /// Holds groups and parameters together. The timer walks it in list order and may remove
        /// entries from it when reading throws.
        /// </summary>
        public BindingList<ParameterBase> CompleteParameterList { get; set; }
        /// <summary>
        /// ReadFromFile fills this with the distinct dependency objects found on the loaded
        /// parameters. ReadFromDir and AddDokumentationParameter leave it unchanged.
        /// </summary>
        public BindingList<ParameterVisibilityDependency> VisibilityDependencyList { get; set; }

        [XmlIgnore]
        public PlugInParametereditor ParaEdit = new PlugInParametereditor();

        /// <summary>
        /// Invoked with a FactorySettingsUpdateProgress as sender and no null check. A handler must
        /// be attached before UploadFactorySettings runs.
        /// </summary>
        [XmlIgnore]
        public EventHandler OnFactoryDatasetUploadProgressChange;

        /// <summary>
        /// Raised from the timer thread, with no null check, when a tick finds Device null.
        /// Handlers that touch WinForms controls must marshal to the UI thread themselves.
        /// </summary>
        [XmlIgnore]
        public EventHandler OnDeviceConnectionLost;

        /// <summary>
        /// Passed into every dependency check. WriteParameterToDevice sets these from a code input
        /// entry, and they are also serialized with the model.
        /// </summary>
        public bool IsService;
        public bool IsOem;

        /// <summary>
        /// Starts with empty lists so that the loaders and the XML serializer can append to them
        /// directly.
        /// </summary>
        public Model()
        {
            CompleteParameterList = new BindingList<ParameterBase>();
            VisibilityDependencyList = new BindingList<ParameterVisibilityDependency>();
            IsOem = false;
            IsService = false;
        }


        /// <summary>
        /// Initializes the second device before its crawler is created. Once HespParaCrawler is
        /// set, the next timer tick starts crawling it, so no timer restart is needed.
        /// </summary>
        public void InitializeHespDevice(HERMESParaInterface Interface, Device dev)
        {
            SerialParaInterface = Interface;

            HespDevice = dev;

            HespDevice.DeviceInitialize(true, false);

            HespParaCrawler = new ParameterCrawler(dev);
        }

        /// <summary>
        /// Clearing the crawler stops the timer from crawling this device. Clearing HespDevice
        /// makes the timer skip reading access-type-1 parameters, but write calls for them still go
        /// to HespDevice.
        /// </summary>
        public void DeInitializeHespDevice()
        {
            SerialParaInterface = null;
            HespParaCrawler = null;
            HespDevice = null;
        }

        /// <summary>
        /// Must run before polling starts, because it creates both the crawler the timer uses and
        /// the timer itself.
        /// </summary>
        public void Initialize(HERMESParaInterface Interface, Device dev)
        {
            ParaInterface = Interface;
            Device = dev;
            ParaCrawler = new ParameterCrawler(dev);
          
            foreach (ParameterBase para in CompleteParameterList)
            {
                // Entries with ParaId 0 are never checked against the device and keep their
                // current access flag. For example, an entry with id 150 that the device does not
                // report gets IsAccessAllowed false, and the timer then neither reads it nor
                // updates its flags.
                if (para.ParaId != 0)
                if (!dev.ParameterExists(para.ParaId))
                {
                    para.IsAccessAllowed = false;
                }
            }

            // Creates a single 100 ms shot. The handler reschedules it, so the real period is 100
            // ms plus the time one pass takes.
            UpdateProcessDataTimer = new System.Timers.Timer(100);
            UpdateProcessDataTimer.Elapsed += new ElapsedEventHandler(UpdateProcessDataTimer_Elapsed);
            UpdateProcessDataTimer.AutoReset = false;
            UpdateProcessDataTimer.Start();

        }

        /// <summary>
        /// Runs on a thread-pool thread. Each pass crawls first and then reads and evaluates every
        /// element in list order. If any step throws, the element being processed is dropped from
        /// the list and polling continues.
        /// </summary>
        private void UpdateProcessDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Device != null)
            {
                // Holds the id of the element currently being processed, so the catch block knows
                // what to remove. Id 0 marks nothing to remove.
                ushort IdOfelementToRemove = 0;

                try
                {
                    // Crawler work runs once per tick, before any element is read.
                    ParaCrawler.ParameterCrawlerDoWork();
                    if (HespParaCrawler != null)
                        HespParaCrawler.ParameterCrawlerDoWork();

                   
                    foreach (ParameterBase ParaElement in CompleteParameterList)
                    {
                        IdOfelementToRemove = ParaElement.ParaId;

                        // Only exact ParameterGroup instances land here, not subclasses. Their
                        // flags are updated before the access check, so a group with access
                        // disallowed still follows its dependencies.
                        if (ParaElement.GetType() == typeof(ParameterGroup))
                        {
                          
                            bool IsGroupVisible = true;
                            // The results are combined with AND, so an empty list yields true. For
                            // example, dependencies returning true, false, true give false, and
                            // the group is hidden.
                            foreach (ParameterVisibilityDependency Depen in ParaElement.VisibilityDependency)
                            {
                                Depen.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                                IsGroupVisible &= Depen.GetDependencyInfo();
                            }
                            ParaElement.IsElementVisible = IsGroupVisible;

                            bool IsGroupEnabled = true;
                            foreach (ParameterVisibilityDependency Depen in ParaElement.EnabledDependency)
                            {
                                Depen.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                                IsGroupEnabled &= Depen.GetDependencyInfo();
                            }
                            ParaElement.IsElementEnabled = IsGroupEnabled;

                            bool IsGroupEnabledStyle = true;
                            foreach (ParameterVisibilityDependency Depen in ParaElement.EnabledStyleDependency)
                            {
                                Depen.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                                IsGroupEnabledStyle &= Depen.GetDependencyInfo();
                            }
                            ParaElement.IsElementEnabledStyle = IsGroupEnabledStyle;
                        }
                      

                        // Disallowed elements other than groups keep whatever flags they last had,
                        // and they are not read.
                        if (!ParaElement.IsAccessAllowed)
                        {
                            continue;
                        }
                        
                        // Access type 1 reads from the second device when it is attached. Type 0
                        // reads from the main device. Any other value skips reading, but the
                        // element's flags are still recomputed below.
                        if (ParaElement.DeviceParameterAccessType == 1)
                        {
                            if (HespDevice != null)
                                ParaElement.ReadFromDevice(HespDevice, HespParaCrawler);
                        }
                        else if(ParaElement.DeviceParameterAccessType == 0)
                            ParaElement.ReadFromDevice(Device, ParaCrawler);


                        ParaElement.GetProperty("IsOkButtonVisible");

                        bool IsVisible = true;
                    // Same AND combination as for groups. Groups that pass the access check are
                    // therefore evaluated a second time here with the same result.
                    foreach (ParameterVisibilityDependency Depen in ParaElement.VisibilityDependency)
                    {
                        Depen.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                        IsVisible &= Depen.GetDependencyInfo();
                    }
                    ParaElement.IsElementVisible = IsVisible;


                    bool IsElementEnabled = true;
                    foreach (ParameterVisibilityDependency Depen in ParaElement.EnabledDependency)
                    {
                        Depen.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                        IsElementEnabled &= Depen.GetDependencyInfo();
                    }
                    ParaElement.IsElementEnabled = IsElementEnabled;


                    bool IsElementEnabledStyle = true;
                    foreach (ParameterVisibilityDependency Depen in ParaElement.EnabledStyleDependency)
                    {
                        Depen.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                        IsElementEnabledStyle &= Depen.GetDependencyInfo();
                    }
                    ParaElement.IsElementEnabledStyle = IsElementEnabledStyle;
                }

                }
                catch (Exception)
                {
                    // The loop iterates over a copy, because removing from the BindingList while
                    // enumerating it directly would throw. Every entry sharing the failing id is
                    // removed.
                    foreach (ParameterBase ParaElement in CompleteParameterList.ToList())
                    {
                        if (IdOfelementToRemove != 0 && IdOfelementToRemove == ParaElement.ParaId)
                            CompleteParameterList.Remove(ParaElement);

                    }

                    UpdateProcessDataTimer.Start();

                }
            }
            else
            {
                // Stops polling for good. The early return skips the restart below, so only a new
                // Initialize call brings polling back.
                OnDeviceConnectionLost(this, EventArgs.Empty);
                UpdateProcessDataTimer.Stop();
                return;
            }

            UpdateProcessDataTimer.Start();
        }

        /// <summary>
        /// Routes one edit to a device. A code input entry first switches the service and OEM modes
        /// and updates the matching dependencies immediately, so visibility changes before the next
        /// timer pass.
        /// </summary>
        public void WriteParameterToDevice(EditableParameterBase para)
        {
            if (Device != null)
            {
                if (para.GetType() == typeof(ParameterCodeInput))
                {
                    IsService = ((ParameterCodeInput)para).IsServiceModeEnabled;
                    IsOem     = ((ParameterCodeInput)para).IsOemModeEnabled;

                    foreach (ParameterBase ParaElement in CompleteParameterList)
                    {
                        foreach (ParameterVisibilityDependency Depen in ParaElement.VisibilityDependency)
                        {
                            // If an element has both a ServiceMode and an OemMode dependency, the
                            // one that comes later in its list sets IsElementVisible.
                            if (Depen.Identifier == "ServiceMode")
                            {
                                Depen.State = ((ParameterCodeInput)para).IsServiceModeEnabled;
                                ParaElement.IsElementVisible = ((ParameterCodeInput)para).IsServiceModeEnabled;
                            }
                            if (Depen.Identifier == "OemMode")
                            {
                                Depen.State = ((ParameterCodeInput)para).IsOemModeEnabled;
                                ParaElement.IsElementVisible = ((ParameterCodeInput)para).IsOemModeEnabled;
                            }
                        }
                    }
                }

                // Access type 1 writes to the second device. Every other value, unlike in reading,
                // goes to the main device.
                if (para.DeviceParameterAccessType == 1)
                    para.WriteToDevice(HespDevice);
                else
                    para.WriteToDevice(Device);
            }
        }

        /// <summary>
        /// Acts only on an exact ParameterInbetriebnahmeAbschluss. It shows a modal WinForms folder
        /// dialog, so it must run on a UI thread, and cancelling returns without producing
        /// anything. Every list entry is passed to the generator in list order.
        /// </summary>
        public void CreateInstallationDokument(EditableParameterBase para)
        {
            if (Device != null)
            {
                if (para != null)
                {
                    if (para.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                    {
                        ParameterInbetriebnahmeAbschluss InbetriebnahmeAbschluss = para as ParameterInbetriebnahmeAbschluss;

                        FolderBrowserDialog FolderDlg = new FolderBrowserDialog();
                        FolderDlg.Description = "Speicherpfad auswählen";
                        DialogResult result = FolderDlg.ShowDialog();
                        if (result != DialogResult.OK)
                            return;

                        ProtocollGenerator ProtGen = new ProtocollGenerator(Device, FolderDlg.SelectedPath, InbetriebnahmeAbschluss);

                        foreach (ParameterBase ParaElement in CompleteParameterList)
                        {
                            ProtGen.AddParameterListElement(ParaElement);
                        }

                        ProtGen.CreateProtocollPdfAndDataset();
                    }
                }
            }
        }


        /// <summary>
        /// Uploads a factory dataset and then walks the device through a fixed command sequence on
        /// parameter 4. It returns false before writing anything if a required parameter is missing
        /// or the dataset is larger than the device's set size. It returns true after
        /// disconnecting. The call blocks the calling thread throughout because of the sleeps.
        /// </summary>
        public bool UploadFactorySettings(KwlDataset.ExportDataStructure Data, string Serial)
        {
            FactorySettingsUpdateProgress ProgressInfo = new FactorySettingsUpdateProgress();

            bool FoundAllParameters = true; 
            ushort Cnt = 0;
            Parameter ParaUpdateActive;
            // Each lookup is combined with AND, so a single missing id makes the whole upload
            // fail. The lookups continue anyway, so every out variable is assigned.
            FoundAllParameters &=  Device.Parameters.TryGetValue(2003, out ParaUpdateActive);
            Parameter ParaUpdateSetSize;
            FoundAllParameters &= Device.Parameters.TryGetValue(2004, out ParaUpdateSetSize);
            Parameter ParaUpdateSetId;
            FoundAllParameters &= Device.Parameters.TryGetValue(2000, out ParaUpdateSetId);
            Parameter ParaUpdateSetSubId;
            FoundAllParameters &= Device.Parameters.TryGetValue(2001, out ParaUpdateSetSubId);
            Parameter ParaUpdateSetData;
            FoundAllParameters &= Device.Parameters.TryGetValue(2002, out ParaUpdateSetData);
            Parameter ParaResetToDefault;
            FoundAllParameters &= Device.Parameters.TryGetValue(4, out ParaResetToDefault);
            Parameter ParaDeviceSerial;
            FoundAllParameters &= Device.Parameters.TryGetValue(94, out ParaDeviceSerial);
            

            // This first progress event fires even when the upload is about to be refused.
            OnFactoryDatasetUploadProgressChange(ProgressInfo, EventArgs.Empty);
            if (FoundAllParameters)
            {

                // Capacity check. For example, a set size of 40 with 41 entries returns false,
                // while 40 entries fits.
                byte SetSize = ParaUpdateSetSize.ReadFromDevice<byte>(0);
                if (SetSize < Data.ParameterData.Count)
                    return false;

                    ProgressInfo.Progress.Maximum = Data.ParameterData.Count;
                    ProgressInfo.State = FactorySettingsUpdateState.UPLOADING_DATA;
                    OnFactoryDatasetUploadProgressChange(ProgressInfo, EventArgs.Empty);

                    ParaUpdateActive.WriteToDevice<byte>(1);
                    // Clears all SetSize slots of the three arrays before filling them. Slots
                    // beyond the dataset's count therefore stay zero.
                    ParaUpdateSetId.WriteToDevice<ushort>(new ushort[SetSize]);
                    ParaUpdateSetSubId.WriteToDevice<ushort>(new ushort[SetSize]);
                    ParaUpdateSetData.WriteToDevice<uint>(new uint[SetSize]);


                    // Entry n goes to index n of all three arrays. The 150 ms pause per entry
                    // means, for example, that 40 entries take at least 6 s.
                    foreach (KwlDataset.ExportParameterData element in Data.ParameterData)
                    {
                        ParaUpdateSetId.WriteToDevice<ushort>( element.ParameterId, Cnt);
                        ParaUpdateSetSubId.WriteToDevice<ushort>(element.ParameterSubId, Cnt);
                        ParaUpdateSetData.WriteToDevice<uint>(element.Werkseinstellungen, Cnt);
                        Cnt++;
                        ProgressInfo.Progress.Value++;
                        OnFactoryDatasetUploadProgressChange(ProgressInfo, EventArgs.Empty);
                        Thread.Sleep(150);
                    }

                    ParaUpdateActive.WriteToDevice<byte>(0);

                    ParaDeviceSerial.WriteToDevice<string>(Serial);

                    int Retry = 10;
                    ProgressInfo.State = FactorySettingsUpdateState.SAVING_SETTINGS;
                    OnFactoryDatasetUploadProgressChange(ProgressInfo, EventArgs.Empty);

                    // Each command written to parameter 4 is followed by polling until its raw
                    // value reads "0" or the retries run out. When the retries run out, the
                    // sequence moves on without reporting failure.
                    ParaResetToDefault.WriteToDevice<UInt32>(12345);

                    // With Retry at 10, the post-decrement check allows the initial read plus ten
                    // repeats: at most 11 reads, about 22 s at 2 s each.
                    do
                    {
                        ParaResetToDefault.ReadFromDevice();
                        Thread.Sleep(2000);
                    }
                    while ((ParaResetToDefault.RawValue() != "0") && (Retry-- > 0));

        
                    ProgressInfo.State = FactorySettingsUpdateState.RESTORING_DEFAULT;
                    OnFactoryDatasetUploadProgressChange(ProgressInfo, EventArgs.Empty);

                    ParaResetToDefault.WriteToDevice<UInt32>(21930);
                    Thread.Sleep(1000);
                    ParaResetToDefault.WriteToDevice<UInt32>(43605);
               

                    Retry = 10;
                    do
                    {
                        ParaResetToDefault.ReadFromDevice();
                        Thread.Sleep(2000);
                    }
                    while ((ParaResetToDefault.RawValue() != "0") && (Retry-- > 0));

                    // Writes the same value 1 that StoreParameterToFlash writes to parameter 4.
                    ParaResetToDefault.WriteToDevice<UInt32>(1);

                    Retry = 10;
                    do
                    {
                        ParaResetToDefault.ReadFromDevice();
                        Thread.Sleep(2000);
                    }
                    while ((ParaResetToDefault.RawValue() != "0") && (Retry-- > 0));

                    // Writes the same value 2 that StoreParameterToNVRam writes. This poll waits 4
                    // s per read, so it lasts up to about 44 s.
                    ParaResetToDefault.WriteToDevice<UInt32>(2);

                    Retry = 10;
                    do
                    {
                        ParaResetToDefault.ReadFromDevice();
                        Thread.Sleep(4000);
                    }
                    while ((ParaResetToDefault.RawValue() != "0") && (Retry-- > 0));
            }
            else
            {
                return false;
            }

            ProgressInfo.State = FactorySettingsUpdateState.RESTARTING_DEVICE;
            OnFactoryDatasetUploadProgressChange(ProgressInfo, EventArgs.Empty);

            // Each device on the interface gets a write to parameter 28 and is then dropped, which
            // shifts the next device to index 0. A throwing drop ends the loop.
            while (ParaInterface.Devices.Count > 0)
            {
                ParaInterface.Devices[0].Parameters[28].WriteToDevice<UInt32>(336742804);
                try
                {
                    ParaInterface.DropDevice(ParaInterface.Devices[0]);
                }
                catch
                {
                    break;
                }
            }

            if (Device != null)
                Device.Disconnect();
            // With Device null, the still-running timer raises OnDeviceConnectionLost on its next
            // tick and stops itself.
            Device = null;

            return true;
        }

        /// <summary>
        /// Writes "1" to parameter 4, subindex 0, of the main device. It does nothing while no
        /// device is connected.
        /// </summary>
        public void StoreParameterToFlash()
        {
            if (Device != null)
            {
                Device.WriteToDevice(4, 0, "1");
            }
        }

        /// <summary>
        /// Writes "2" to parameter 4 of the main device. This is the same value
        /// UploadFactorySettings writes in its final step.
        /// </summary>
        public void StoreParameterToNVRam()
        {
            if (Device != null)
            {
                Device.WriteToDevice(4, 0, "2");
            }
        }

        
        /// <summary>
        /// Overwrites the target file with plain Latin-1 XML. This is the format ReadFromDir
        /// parses, not the encrypted archive ReadFromFile expects.
        /// </summary>
        public void WriteToFile(string path)
        {
            using (TextWriter sw = new StreamWriter(path, false, Encoding.Latin1))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Model));
                serializer.Serialize(sw, this);
                sw.Close();

            }
        }

        /// <summary>
        /// Decrypts the file with AES and opens the result as a zip, then deserializes every entry
        /// as a Model and merges their parameters in entry order. Any exception ends loading and
        /// returns whatever was merged up to that point, so a bad file yields an empty or partial
        /// model rather than an error.
        /// </summary>
        public static Model ReadFromFile(string path)
        {
            Model model = new Model();
            try
            {
                using FileStream fileStream = new FileStream(path, FileMode.Open);
                // A 256-bit key and a 128-bit block need a 32-byte key and a 16-byte IV, so the
                // ASCII strings must have exactly those lengths. The mode and padding are the
                // provider's defaults.
                AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider();
                aesCryptoServiceProvider.BlockSize = 128;
                aesCryptoServiceProvider.KeySize = 256;
                aesCryptoServiceProvider.Key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0000000000000000");
                aesCryptoServiceProvider.IV = Encoding.ASCII.GetBytes("IV_PLACEHOLDER00");
                CryptoStream cryptoStream = new CryptoStream(fileStream, aesCryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Read);

                using ZipArchive file = new ZipArchive(cryptoStream, ZipArchiveMode.Read);
                foreach (ZipArchiveEntry ent in file.Entries)
                {

                    using BinaryReader br = new BinaryReader(ent.Open(),Encoding.UTF7);
                    // Reads the whole entry into memory. ent.Length is the uncompressed size and
                    // is cast to int.
                    MemoryStream ms = new MemoryStream(br.ReadBytes((int)ent.Length));
                    StreamReader reader = new StreamReader(ms, Encoding.UTF7);

                    XmlSerializer serializer = new XmlSerializer(typeof(Model));
                    Model Tmp = (Model)serializer.Deserialize(reader);
                    reader.Close();

                    // Dependencies from all three lists are gathered into one list. Contains
                    // decides duplicates using ParameterVisibilityDependency's equality.
                    foreach (ParameterBase ParaElement in Tmp.CompleteParameterList)
                    {
                        model.CompleteParameterList.Add(ParaElement);
                        foreach (ParameterVisibilityDependency Depen in ParaElement.VisibilityDependency)
                        {
                            if (!model.VisibilityDependencyList.Contains(Depen))
                                model.VisibilityDependencyList.Add(Depen);
                        }

                        foreach (ParameterVisibilityDependency Depen in ParaElement.EnabledDependency)
                        {
                            if (!model.VisibilityDependencyList.Contains(Depen))
                                model.VisibilityDependencyList.Add(Depen);
                        }

                        foreach (ParameterVisibilityDependency Depen in ParaElement.EnabledStyleDependency)
                        {
                            if (!model.VisibilityDependencyList.Contains(Depen))
                                model.VisibilityDependencyList.Add(Depen);
                        }
                    }

                }
                fileStream.Close();
            }
            catch
            {
                return model;
            }
            return model;
        }

        /// <summary>
        /// Parses every file directly inside the folder as plain Model XML and appends only its
        /// parameters; the dependency list stays empty. The first file that fails to open or parse
        /// stops the loop, and the parameters gathered so far are returned.
        /// </summary>
        public static Model ReadFromDir(string path)
        {
            string TmpPath = "";
            Model Tmp;
            Model newModel = new Model();
            List<String> Files = new List<string>();
            Files.AddRange(Directory.GetFiles(path));

            try
            {
                foreach (string entry in Files)
                {
                    TmpPath = entry;
                    using (FileStream fileStream = new FileStream(entry, FileMode.Open, FileAccess.Read))
                    {


                        XmlSerializer serializer = new XmlSerializer(typeof(Model));
                        Tmp = (Model)serializer.Deserialize(fileStream);
                        fileStream.Close();

                        foreach (ParameterBase ParaElement in Tmp.CompleteParameterList)
                        {
                            newModel.CompleteParameterList.Add(ParaElement);
                        }
                    }

                }
            }
            catch (Exception)
            { }

            return newModel;
        }

        /// <summary>
        /// Changes and returns the same instance it was given. Each visible subfolder that contains
        /// files becomes a group, and each visible .pdf file in it becomes an entry. A failure
        /// partway leaves the groups and entries already added in place.
        /// </summary>
        public static Model AddDokumentationParameter(Model oldModel, string path)
        {
            Model Dokumentation = oldModel;

            List<String> Folders = new List<string>();
            Folders.AddRange(Directory.GetDirectories(path));

            if (Folders.Count != 0)
            {
                try
                {
                    // Group ids count up from 10001 and are used only by folders that get past the
                    // checks. For example, folders A with two PDFs, B empty and C with one PDF
                    // give A 10001 and C 10002, and B is skipped.
                    UInt16 GroupId = 10000;

                    foreach (string folder in Folders)
                    {
                        DirectoryInfo FolderInfo = new DirectoryInfo(folder);

                        if (FolderInfo.Attributes.HasFlag(FileAttributes.Hidden))
                        {
                            continue;
                        }

                        List<String> Files = new List<string>();
                        Files.AddRange(Directory.GetFiles(folder));
                        if (Files.Count == 0)
                        {
                            continue;
                        }

                        // A folder that holds files but no PDFs still gets a group, which then has
                        // no entries.
                        GroupId++;
                        ParameterGroup GroupParameter = new ParameterGroup();
                        GroupParameter.GroupId = GroupId;
                        GroupParameter.BaseGroupId = 10000;
                        GroupParameter.Name = FolderInfo.Name;
                        GroupParameter.RawValue = "";
                        GroupParameter.IconPath = "../Bilder/anleitung.png";

                        // One dependency object is shared by the group and all its entries in all
                        // three lists. Changing it affects every one of them at once.
                        ParameterVisibilityDependency GroupDep = new ParameterVisibilityDependency();
                        GroupDep.Identifier = "TestTrue";


                        GroupParameter.EnabledDependency = new List<ParameterVisibilityDependency>();
                        GroupParameter.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                        GroupParameter.VisibilityDependency = new List<ParameterVisibilityDependency>();
                        GroupParameter.EnabledDependency.Add(GroupDep);
                        GroupParameter.EnabledStyleDependency.Add(GroupDep);
                        GroupParameter.VisibilityDependency.Add(GroupDep);
                        



                        for (int i = 0; i < Files.Count; i++ )
                        {
                            FileInfo DocFile = new FileInfo(Files[i]);
                            if (DocFile.Attributes.HasFlag(FileAttributes.Hidden))
                            {
                                continue;
                            }
                            // Case-sensitive comparison, so a file named Manual.PDF is skipped.
                            if (DocFile.Extension != ".pdf")
                            {
                                continue;
                            }

                            ParameterVirtualMultiState VirParameter = new ParameterVirtualMultiState();
                            VirParameter.GroupId = GroupId;
                            // Replace removes every occurrence of the extension text. For example,
                            // x.pdfnotes.pdf becomes xnotes.
                            VirParameter.Name = DocFile.Name.Replace(DocFile.Extension, "");

                            VirParameter.RawValue = "";
                            VirParameter.Identifier = "Anleitung";
                            VirParameter.FallbackValue = VirParameter.Name;
                            VirParameter.EditText = VirParameter.Name + " anzeigen";
                            VirParameter.IconPath = "../Bilder/anleitung.png";

                            VirParameter.EnabledDependency = new List<ParameterVisibilityDependency>();
                            VirParameter.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                            VirParameter.VisibilityDependency = new List<ParameterVisibilityDependency>();
                            VirParameter.EnabledDependency.Add(GroupDep);
                            VirParameter.EnabledStyleDependency.Add(GroupDep);
                            VirParameter.VisibilityDependency.Add(GroupDep);



                            VirParameter.ParameterStates = new List<ParameterValueState>();

                            ParameterValueState TmpState1 = new ParameterValueState();
                            ParameterValueState TmpState2 = new ParameterValueState();

                            // The first state maps the full file path to "ja", and the second maps
                            // an empty key to "nein".
                            TmpState1.Key = Files[i];
                            TmpState2.Key = "";

                            TmpState2.Value = "nein";
                            TmpState1.Value = "ja";

                            VirParameter.ParameterStates.Add(TmpState1);
                            VirParameter.ParameterStates.Add(TmpState2);

                            Dokumentation.CompleteParameterList.Add(VirParameter);
                        }
                        // The group is appended after its own entries.
                        Dokumentation.CompleteParameterList.Add(GroupParameter);

                    }


                }
                catch
                {
                }


            }
            

            return Dokumentation;
        }
    }

    /// <summary>
    /// Holds one entry for each of seven days, indexed 0 to 6. Every slot is created in the
    /// constructor, so none is null after construction.
    /// </summary>
    public class ZeitprogrammKlappe
    {
        public ZeitprogrammKlappeTag[] Tag;
        

        public ZeitprogrammKlappe()
        {
            Tag = new ZeitprogrammKlappeTag[7];
            for (int i = 0; i < Tag.Length; i++)
                Tag[i] = new ZeitprogrammKlappeTag();
        }
    }

    /// <summary>
    /// Same seven-slot layout as ZeitprogrammKlappe, with each slot created up front.
    /// </summary>
    public class ZeitprogrammLuft
    {
        public ZeitprogrammLuftTag[] Tag;

        public ZeitprogrammLuft()
        {
            Tag = new ZeitprogrammLuftTag[7];
            for (int i = 0; i < Tag.Length; i++)
                Tag[i] = new ZeitprogrammLuftTag();
        }
        
    }


    
}

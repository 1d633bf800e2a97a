/*
 * Edits and stores the simulation settings read by HILSimViewModel when it starts: which simulator
 * to use, its communication description, the home location and a position offset. The constructor
 * loads every value from the application's appSettings. Confirm writes each value back one key at
 * a time, and Cancel closes without saving. The home coordinate setters also raise change notices
 * for the derived HomeLoc.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using HILSim.Component.GIS;
using HostShare;
using Stylet;
using StyletIoC;

namespace HILSim
{
    public class SettingViewModel : Screen
    {
        private readonly IContainer _container;
        private readonly IWindowManager _winManager;

        private double _homeLng;
        public double HomeLng
        {
            get => _homeLng;
            set
            {
                if (_homeLng == value) return;
                SetAndNotify(ref _homeLng, value);
                // HomeLoc is computed from the three home values, so each of them announces it as
                // changed.
                NotifyOfPropertyChange(() => HomeLoc);
                NotifyOfPropertyChange(() => HomeLng);
            }
        }

        private double _homeLat;
        public double HomeLat
        {
            get => _homeLat;
            set
            {
                if (_homeLat == value) return;
                SetAndNotify(ref _homeLat, value);
                NotifyOfPropertyChange(() => HomeLoc);
                NotifyOfPropertyChange(() => HomeLat);
            }
        }
        private double _homeAlt;
        public double HomeAlt
        {
            get => _homeAlt;
            set
            {
                if (_homeAlt == value) return;
                SetAndNotify(ref _homeAlt, value);
                NotifyOfPropertyChange(() => HomeLoc);
                NotifyOfPropertyChange(() => HomeAlt);
            }
        }

        /// <summary>
        /// Backing store for PosX/Y/Z; SetAndNotify takes array elements by ref, so these
        /// properties need no separate fields.
        /// </summary>
        private readonly double[] _posOffset = new double[3];

        public double PosX
        {
            get => _posOffset[0];
            set
            {
                if (PosX == value) return;
                SetAndNotify(ref _posOffset[0], value);
                NotifyOfPropertyChange(() => PosX);
            }
        }
        public double PosY
        {
            get => _posOffset[1];
            set
            {
                if (PosY == value) return;
                SetAndNotify(ref _posOffset[1], value);
                NotifyOfPropertyChange(() => PosY);
            }
        }
        public double PosZ
        {
            get => _posOffset[2];
            set
            {
                if (PosZ == value) return;
                SetAndNotify(ref _posOffset[2], value);
                NotifyOfPropertyChange(() => PosZ);
            }
        }


        /// <summary>
        /// Starts true and is recalculated whenever SelSimulator changes.
        /// </summary>
        private bool _isSimCommSettingEn = true;
        public bool IsSimCommSettingEn
        {
            get => _isSimCommSettingEn;
            set
            {
                if (_isSimCommSettingEn == value)
                    return;

                _isSimCommSettingEn = value;
                NotifyOfPropertyChange(() => IsSimCommSettingEn);
            }
        }


        private string _simComm;
        public string SIMComm
        {
            get => _simComm;
            set
            {
                if (string.Equals(_simComm, value, StringComparison.Ordinal))
                    return;

                SetAndNotify(ref _simComm, value);
                NotifyOfPropertyChange(() => SIMComm);
            }
        }

        private string _selSimulator;

        public string SelSimulator
        {
            get => _selSimulator;
            set
            {
                if (string.Equals(_selSimulator, value, StringComparison.Ordinal))
                    return;

                SetAndNotify(ref _selSimulator, value);
                // The communication setting can be edited for every simulator except "TSimX".
                IsSimCommSettingEn = _selSimulator != "TSimX";
                NotifyOfPropertyChange(() => SelSimulator);
            }
        }

        /// <summary>
        /// The names offered for selection; StartSimulate compares against these exact strings.
        /// </summary>
        private List<string>  _simulators = new List<string>() { "AeroSim", "TSimX" };

        public List<string> Simulators
        {
            get => _simulators;
            set
            {
                if (Equals(Simulators, value))
                    return;
                _simulators = value;
                NotifyOfPropertyChange(() => Simulators);
            }
        }


        public SettingViewModel(IContainer container, IWindowManager winManager)
        {
            _winManager = winManager;
            _container = container;

            DisplayName = Tr.Get("Setting");
            // Values come from the config file on every construction, including any saved by an
            // earlier Confirm.
            LoadSetting();
        }

        /// <summary>
        /// A new AbsPos is built on each read, in longitude, latitude, altitude order.
        /// </summary>
        public AbsPos HomeLoc => new AbsPos(HomeLng, HomeLat, HomeAlt);

        private void LoadSetting()
        {
            SIMComm = ConfigurationManager.AppSettings["SIMComm"];

            SelSimulator = ConfigurationManager.AppSettings["SelSimulator"];
            // A missing or empty entry falls back to "TSimX".
            if (string.IsNullOrEmpty(SelSimulator))
                SelSimulator = "TSimX";

            string hlng = ConfigurationManager.AppSettings["HomeLng"];
            string hlat = ConfigurationManager.AppSettings["HomeLat"];
            string halt = ConfigurationManager.AppSettings["HomeAlt"];

            HomeLng = string.IsNullOrEmpty(hlng) ? 0 : Convert.ToDouble(hlng);
            HomeLat = string.IsNullOrEmpty(hlat) ? 0 : Convert.ToDouble(hlat);
            HomeAlt = string.IsNullOrEmpty(halt) ? 0 : Convert.ToDouble(halt);

            string px = ConfigurationManager.AppSettings["PosX"];
            string py = ConfigurationManager.AppSettings["PosY"];
            string pz = ConfigurationManager.AppSettings["PosZ"];

            PosX = string.IsNullOrEmpty(px) ? 0 : Convert.ToDouble(px);
            PosY = string.IsNullOrEmpty(py) ? 0 : Convert.ToDouble(py);
            PosZ = string.IsNullOrEmpty(pz) ? 0 : Convert.ToDouble(pz);
        }
        private void SaveSetting()
        {
            // Each SetSettings call opens, saves and refreshes the config file on its own, so
            // eight keys mean eight saves.
            SetSettings("SelSimulator", SelSimulator);
            SetSettings("SIMComm", SIMComm);

            // Numbers are written with the current culture's formatting, matching the parse in
            // LoadSetting.
            SetSettings("HomeLng", $"{HomeLng}");
            SetSettings("HomeLat", $"{HomeLat}");
            SetSettings("HomeAlt", $"{HomeAlt}");

            SetSettings("PosX", $"{PosX}");
            SetSettings("PosY", $"{PosY}");
            SetSettings("PosZ", $"{PosZ}");
        }

        /// <summary>
        /// Adds the key if absent, otherwise updates it, then refreshes the section so later
        /// AppSettings reads see the new value. Only ConfigurationErrorsException is caught and
        /// logged to the console; other exceptions propagate.
        /// </summary>
        private void SetSettings(string key, string value)
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }
                configFile.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
            }
            catch (ConfigurationErrorsException)
            {
                Console.WriteLine("Error writing app settings");
            }
        }

        /// <summary>
        /// Only "SIMComm" is handled: the dialog starts from the current value, and the value
        /// changes only if the dialog returns true.
        /// </summary>
        public void DoCmdSetting(string para)
        {

            CommViewModel simCommDlg = _container.Get<CommViewModel>();
            if (para == "SIMComm")
            {
                simCommDlg.CommDesc = SIMComm;
                if (_winManager.ShowDialog(simCommDlg) == true)
                {
                    SIMComm = simCommDlg.CommDesc;
                }
            }
        }

        public void DoCmdConfirm()
        {
            SaveSetting();
            RequestClose(true);
        }

        public void DoCmdCancel()
        {
            // Closes without saving, but values already changed through the bound properties are
            // not reverted here.
            RequestClose(true);
        }
    }
}

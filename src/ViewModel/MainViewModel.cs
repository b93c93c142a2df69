/*
 * Acts as the view model of the main view. A stack of view models decides which page is shown, and
 * the selected parameter from the model's complete parameter list decides what that page edits.
 * ChangeView handles navigation strings such as Edit, Back, Home and the Zp element picks, pushing
 * one view per exact parameter type. EditParameterCommand handles OK: it writes the edit copy or
 * the original to the device through the model, starts a background store and pops views. Groups
 * with enter or leave actions are recorded on ParameterToExitFirst, so their actions run once on
 * entry and once on leaving. Connect finds a device, loads the matching model content and removes
 * the connection view; a lost connection rebuilds the stack.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using KLboxInbetriebnahme.Commands;
using System.Windows.Forms;
using KLboxInbetriebnahme.Model;
using System.Windows;
using HERMES.Interface;
using HERMES.Parametereditor;
using KLboxInbetriebnahme.Generic;
using System.Threading;



namespace KLboxInbetriebnahme.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// </summary>
    internal class MainViewModel : ViewModelBase
    {
        #region Member Variablen
        /// <summary>
        /// Das Model d.h. die Daten um die es hier geht
        /// </summary>
        private KLboxInbetriebnahme.Model.Model KLboxModel;
        /// <summary>
        /// Backing fields of the factory progress properties. FactorySettingsUploadProgressChange
        /// compares each incoming value with these fields, so a property is set, and notifies, only
        /// when its value actually moves.
        /// </summary>
        private double _FactoryProgressValue;
        private int _FactoryProgressMin;
        private int _FactoryProgressMax;
        private UInt32 _FactoryProgressState;
        /// <summary>
        /// Backing field of SubmitDoneVisibility. It is written from the thread-pool task started
        /// by StoreData, not from the UI thread.
        /// </summary>
        public bool _submitDoneVisibility;
        /// <summary>
        /// The current selection. The SelectedParameter setter ignores null and refreshes
        /// EditParameter. PopMenueStack and the Back and Home paths write this field directly,
        /// which allows null and keeps the existing edit copy.
        /// </summary>
        private ParameterBase _selectedParameter;
        /// <summary>
        /// Stack of entered groups that have leave actions or a leave message:
        /// ParameterGroupWithAction, ParameterVirtualGroupWithAction and
        /// ParameterGroupWithMsgAndAction. Edit pushes such a group. The ViewState of the top entry
        /// then steers Back, Home and OK, and leaving the group pops it.
        /// </summary>
        private ObservableStack<ParameterBase> _parameterToExitFirst;
        /// <summary>
        /// Entry chosen in a multi-state, dataset, Betriebsart or confirmation edit view. On OK its
        /// Key becomes the RawValue of the edit copy, so it must be set before OK is pressed for
        /// those types.
        /// </summary>
        private ParameterValueState _selectedValueString;
        /// <summary>
        /// Working objects for the day being edited or shown. A day selection fills them with deep
        /// clones, the single-element edits change them, and they are handed to the schedule
        /// parameter as StoreZp before a write. The same instances are reused for every schedule
        /// parameter of their kind.
        /// </summary>
        private ZeitprogrammKlappeEdit _selectedZpKlappe;
        private ZeitprogrammLuftEdit _selectedZpLuft;
        /// <summary>
        /// Lazily built lists read from KLboxModel.CompleteParameterList. A null value means the
        /// list is rebuilt on its next read, which is how navigation refreshes them.
        /// </summary>
        private BindingList<ParameterBase> _childrenOfSelectedParameter;
        private BindingList<ParameterBase> _rootGroupsParameter;
        private BindingList<ParameterBase> _homeLeftGroupsParameter;
        private BindingList<ParameterBase> _homeRightGroupsParameter;
        private BindingList<ParameterBase> _parameterGroupsParameter;
        /// <summary>
        /// Navigation stack. The bottom entry is the home view and the top entry is SelectedView,
        /// and each pushed view carries the parameter it shows. A Count of 1 means home; several
        /// checks below rely on that.
        /// </summary>
        private ObservableStack<ViewTypeViewModelBase> _viewStack;
        /// <summary>
        /// Each command is created on the first read of its property and the same instance is
        /// returned afterwards.
        /// </summary>
        private RelayCommand editParameterCommand;
        private RelayCommand changeViewCommand;
        private RelayCommand connectCommand;
        private RelayCommand serialInputCommand;

        #endregion





        #region Form Events

        private void Main_Window_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {          
            // Erste Seite ist der Home Folder 
            _viewStack = new ObservableStack<ViewTypeViewModelBase>();
            // Home is pushed first so that it stays at the bottom. The connection view on top is
            // shown until Connect pops it after a supported device is found.
            _viewStack.Push(new HomeViewTypeViewModel());
            _viewStack.Push(new ConnectionViewTypeViewModel());
            // The handler is subscribed after the two pushes, so building the initial stack raises
            // no SelectedView change; every later push or pop does.
            _viewStack.CollectionChanged += new NotifyCollectionChangedEventHandler(_viewStack_CollectionChanged);
            // When the WPF application exits, Current_Exit runs and closes the device connections
            // of the current model.
            System.Windows.Application.Current.Exit +=new ExitEventHandler(Current_Exit);
            // Connect replaces this model with one read from a content directory. The list
            // properties always read from whichever model is current at the time they are built.
            KLboxModel = new Model.Model();
            SelectedZpKlappe = new ZeitprogrammKlappeEdit();
            SelectedZpLuft = new ZeitprogrammLuftEdit();
            // No group has been entered yet, so Back and Home start on their plain paths.
            ParameterToExitFirst = new ObservableStack<ParameterBase>();
        }
        #endregion

        #region Window events
        /// <summary>
        /// Runs on application exit and disconnects every device of both parameter interfaces. The
        /// nested null and count checks let exit pass when no connection was ever made or a list is
        /// empty.
        /// </summary>
        void Current_Exit(object sender, ExitEventArgs e)
        {
            if (KLboxModel != null)
            {
                if (KLboxModel.ParaInterface != null)
                {
                    if (KLboxModel.ParaInterface.Devices != null)
                    {
                        if (KLboxModel.ParaInterface.Devices.Count != 0)
                        {
                            // Devices are visited by index from last to first. With three devices
                            // x runs 3, 2, 1, so the index x - 1 is 2, 1, 0.
                            for (int x = KLboxModel.ParaInterface.Devices.Count; x > 0; x--)
                            {
                                // Before a device that has parameter 8 is disconnected, 0 is
                                // written to that parameter and the thread sleeps 500 ms. With two
                                // such devices, exit therefore takes at least one second.
                                if (KLboxModel.ParaInterface.Devices[x - 1].ParameterExists(8))
                                {
                                    KLboxModel.ParaInterface.Devices[x - 1].Parameters[8].WriteToDevice((ushort)0, 0);
                                    System.Threading.Thread.Sleep(500);
                                }
                                KLboxModel.ParaInterface.Devices[x - 1].Disconnect();
                            }
                        }
                    }
                }
                // Devices of the serial interface are only disconnected; no value is written to
                // them first.
                if (KLboxModel.SerialParaInterface != null)
                {
                    if (KLboxModel.SerialParaInterface.Devices != null)
                    {
                        if (KLboxModel.SerialParaInterface.Devices.Count != 0)
                        {
                            for (int x = KLboxModel.SerialParaInterface.Devices.Count; x > 0; x--)
                            {
                                KLboxModel.SerialParaInterface.Devices[x - 1].Disconnect();
                            }
                        }
                    }
                }
            }


        }
        #endregion

        #region INotifyCollectionChanged events
        /// <summary>
        /// Any push or pop on the current stack makes bound views re-read SelectedView.
        /// DeviceConnectionLost replaces the stack and subscribes this handler on the new one.
        /// </summary>
        void _viewStack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("SelectedView");
        }

        #endregion

        #region Properties

        #region Factory progress properties

        /// <summary>
        /// Properties the factory dataset upload view binds to. Each setter notifies
        /// unconditionally, so change detection lives in FactorySettingsUploadProgressChange.
        /// </summary>
        public double FactoryProgressValue
        {
            get
            {
                return _FactoryProgressValue;
            }
            set
            {
                _FactoryProgressValue = value;
                OnPropertyChanged("FactoryProgressValue");
            }
        }

        /// <summary>
        /// Bounds of the upload progress bar. They are copied from the progress object only when
        /// they differ from the stored values.
        /// </summary>
        public int FactoryProgressMin
        {
            get
            {
                return _FactoryProgressMin;
            }
            set
            {
                _FactoryProgressMin = value;
                OnPropertyChanged("FactoryProgressMin");
            }
        }
        public int FactoryProgressMax
        {
            get
            {
                return _FactoryProgressMax;
            }
            set
            {
                _FactoryProgressMax = value;
                OnPropertyChanged("FactoryProgressMax");
            }
        }

        /// <summary>
        /// Upload state stored as a number. FactorySettingsUploadProgressChange fills it by casting
        /// the State of the progress object to uint.
        /// </summary>
        public uint FactoryProgressState
        {
            get
            {
                return _FactoryProgressState;
            }
            set
            {
                _FactoryProgressState = value;
                OnPropertyChanged("FactoryProgressState");
            }
        }
        /// <summary>
        /// Connect installs this handler on the model as OnFactoryDatasetUploadProgressChange. The
        /// sender must be a FactorySettingsUpdateProgress. Minimum, maximum, value and state are
        /// each copied only when they differ from the stored field, so an update that moves only
        /// the value from 40 to 41 raises a single FactoryProgressValue notification.
        /// </summary>
        void FactorySettingsUploadProgressChange(object sender, EventArgs e)
        {
            FactorySettingsUpdateProgress progress = sender as FactorySettingsUpdateProgress;
            if (progress.Progress.Minimum != _FactoryProgressMin)
                FactoryProgressMin = progress.Progress.Minimum;
            if (progress.Progress.Maximum != _FactoryProgressMax)
                FactoryProgressMax = progress.Progress.Maximum;
            if (progress.Progress.Value != _FactoryProgressValue)
                FactoryProgressValue = progress.Progress.Value;
            if (((uint)progress.State) != _FactoryProgressState)
                FactoryProgressState = (uint)progress.State;

        }
        #endregion

        #region device connection lost event
        /// <summary>
        /// Resets navigation to Home with the connection view on top, and forgets the action groups
        /// entered. The field is replaced directly, so SelectedView and the Back and Home buttons
        /// are announced here. Removing the handler before adding it keeps exactly one
        /// subscription on the new stack.
        /// </summary>
        void DeviceConnectionLost(object sender, EventArgs e)
        {
            // The stack is rebuilt rather than popped, so every view above home is dropped at
            // once. Because the pushes happen before the handler is attached, they raise no
            // CollectionChanged.
            _viewStack = new ObservableStack<ViewTypeViewModelBase>();
            _viewStack.Push(new HomeViewTypeViewModel());
            _viewStack.Push(new ConnectionViewTypeViewModel());
            _viewStack.CollectionChanged -= new NotifyCollectionChangedEventHandler(_viewStack_CollectionChanged);
            _viewStack.CollectionChanged += new NotifyCollectionChangedEventHandler(_viewStack_CollectionChanged);
            // The home lists are rebuilt from the model that the next connection reads.
            _homeLeftGroupsParameter = null;
            _homeRightGroupsParameter = null;
            ParameterToExitFirst = new ObservableStack<ParameterBase>();
            OnPropertyChanged("SelectedView");
            OnPropertyChanged("IsBackButtonVisible");
            OnPropertyChanged("IsHomeButtonVisible");
        }
        #endregion

        #region xml upload properties

        /// <summary>
        /// True while the background task of StoreData is saving, which takes about four seconds
        /// plus the time of the two store calls. It is set from that task's thread.
        /// </summary>
        public bool SubmitDoneVisibility
        {
            get
            {
                return _submitDoneVisibility;
            }
            set
            {
                _submitDoneVisibility = value;
                OnPropertyChanged("SubmitDoneVisibility");
            }
        }
        #endregion
        /// <summary>
        /// The setter ignores null, so assigning null leaves the selection as it was; code that
        /// must clear it writes _selectedParameter and raises the change itself. A non-null value
        /// becomes the selection, EditParameter becomes a shallow copy of it, the cached children
        /// are dropped, and OK visibility is announced.
        /// </summary>
        public ParameterBase SelectedParameter
        {
            get
            {
                return _selectedParameter;
            }
            set
            {
                if (value != null)
                {
                    _selectedParameter = value;
                    // The one exception concerns the Klappe and Luft edit schedules: they get a
                    // new copy only in day selection. Once ViewState has moved to EDIT_VALUES, the
                    // existing copy, which holds the in-progress state, survives reselection of
                    // the same parameter from the view stack.
                    if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleEdit))
                    {
                        if (((ParameterKlappeScheduleEdit)_selectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            EditParameter = _selectedParameter.ShallowCopy();
                        }

                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleCopy))
                    {
                        // Copy schedules always get a fresh shallow copy, as all other types do in
                        // the final else.
                        EditParameter = _selectedParameter.ShallowCopy();
                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleEdit))
                    {
                        if (((ParameterLuftScheduleEdit)_selectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            EditParameter = _selectedParameter.ShallowCopy();
                        }

                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleCopy))
                    {
                        EditParameter = _selectedParameter.ShallowCopy();
                    }
                    else
                        EditParameter = _selectedParameter.ShallowCopy();
                    // Only the field is cleared here, and no change is raised for
                    // ChildrenOfSelectedParameter. Its next read rebuilds the list for the new
                    // selection.
                    _childrenOfSelectedParameter = null;
                    OnPropertyChanged("SelectedParameter");
                    OnPropertyChanged("IsOkButtonVisible");
                }
            }
        }

        public ObservableStack<ParameterBase> ParameterToExitFirst
        {
            get
            {
                return _parameterToExitFirst;
            }
            set
            {
                _parameterToExitFirst = value;
                OnPropertyChanged("ParameterToExitFirst");
            }
        }
        /// <summary>
        /// Edit sets this to the parameter's current state, and the edit view sets it to the chosen
        /// entry. OK reads its Key for the state-based types.
        /// </summary>
        public ParameterValueState SelectedValueString
        {
            get
            {
                return _selectedValueString;
            }
            set
            {
                _selectedValueString = value;
                OnPropertyChanged("SelectedValueString");
            }
        }

        /// <summary>
        /// One instance is shared by every Klappe schedule view. The next day selection overwrites
        /// its day and selected days with new clones.
        /// </summary>
        public ZeitprogrammKlappeEdit SelectedZpKlappe
        {
            get
            {
                return _selectedZpKlappe;
            }
            set
            {
                _selectedZpKlappe = value;
                OnPropertyChanged("SelectedZpKlappe");
            }
        }

        public ZeitprogrammLuftEdit SelectedZpLuft
        {
            get
            {
                return _selectedZpLuft;
            }
            set
            {
                _selectedZpLuft = value;
                OnPropertyChanged("SelectedZpLuft");
            }
        }

        /// <summary>
        /// Hidden at home (one view). Also hidden when any view in the stack is the connection
        /// view, or when the first view of the stack is a message view. With Home, Group and an
        /// edit view on the stack it is visible.
        /// </summary>
        public bool IsHomeButtonVisible
        {
            get
            {
                if (ViewStack.Count > 1)
                {
                    // The loop body returns on the first match, so it works as an 'any' test: a
                    // single connection view anywhere in the stack hides the button.
                    foreach (var view in ViewStack.Where(x => x.GetType() == typeof(ConnectionViewTypeViewModel)))
                        return false;
                    if (ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                        return false;

                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Same rules as IsHomeButtonVisible without the message check, so Back stays offered while
        /// a message view is shown.
        /// </summary>
        public bool IsBackButtonVisible
        {
            get
            {
                if (ViewStack.Count > 1)
                {
                    foreach (var view in ViewStack.Where(x =>
                         x.GetType() == typeof(ConnectionViewTypeViewModel)))
                        return false;
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Decides by the exact type of the selection. ParameterFloat and the input views of auto
        /// search defer to IsLocalOkButtonVisible on the edit copy, which counts as visible when
        /// missing or not a bool. A message view on top shows OK only for selections not matched by
        /// the type checks before it.
        /// </summary>
        public bool IsOkButtonVisible
        {
            get
            {
                if (SelectedParameter != null)
                {
                    // These are tests of the exact type: a subclass of a listed type does not
                    // match here and can end in the final false.
                    if (SelectedParameter.GetType() == typeof(ParameterFloat))
                    {
                        if (EditParameter != null)
                        {
                            // The copy is asked by name for its local flag. What comes back
                            // decides only if it is a bool.
                            object val = ((ParameterFloat)EditParameter).GetProperty("IsLocalOkButtonVisible");
                            if (val != null)
                            {
                                if (val.GetType() == typeof(System.Boolean))
                                {
                                    return Convert.ToBoolean(val);
                                }
                                else
                                    return true;
                            }
                        }
                        return true;
                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterKlBoxAutoSuche) && ViewStack.First().GetType() != typeof(ParameterKlBoxAutoSucheViewTypeViewModel))
                    {
                        if (EditParameter != null)
                        {
                            object val = ((ParameterKlBoxAutoSuche)EditParameter).GetProperty("IsLocalOkButtonVisible");
                            if (val != null)
                            {
                                if (val.GetType() == typeof(System.Boolean))
                                {
                                    return Convert.ToBoolean(val);
                                }
                                else
                                    return true;
                            }
                        }
                        return true;
                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterString))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterFloatWithMinMaxDependency))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterMultiState))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterMultiStateWithEnterMsg))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterVirtualMultiState))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateBetriebsart))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateWithConfirmation))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterVirtualFloat))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterBinary))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterDataset))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterTime))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterDate))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterIpAdr))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleEdit))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleShow))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleCopy))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleEdit))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleShow))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleCopy))
                        return true;
                    else if (ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterCodeInput))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterEnOceanDeviceEdit))
                        return true;
                    else if (SelectedParameter.GetType() == typeof(ParameterKlBoxAutoSuche))
                    {
                        // The start address and sensor name sub-views are decided above; on the
                        // search view itself OK shows once a received sensor can be saved.
                        if (ViewStack.First().GetType() == typeof(ParameterKlBoxStartAddrEditViewTypeViewModel))
                            return true;
                        else if (ViewStack.First().GetType() == typeof(ParameterEnOceanNameEditViewTypeViewModel))
                            return true;
                        else
                            return ((ParameterKlBoxAutoSuche)SelectedParameter).IsTeachInOkVisible();
                    }

                    else
                        return false;
                }
                else
                    return false;
            }
            // The assigned value is used only for a comparison: if it differs from the computed
            // getter, a change is raised so the view re-reads the getter. Assigning true while the
            // getter yields false raises the change; assigning false then does nothing.
            set
            {
                if (IsOkButtonVisible != value)
                    OnPropertyChanged("IsOkButtonVisible");
            }
        }


        /// <summary>
        /// Saves the device parameters on a thread-pool task. SubmitDoneVisibility goes true, the
        /// model stores to flash, the task waits 2 s, stores to NVRam, waits 2 s, and the flag goes
        /// false. Callers do not wait; they pop views immediately after starting the task.
        /// </summary>
        public void StoreData()
        {
            Task.Factory.StartNew(
                    (vm) =>
                    {
                        SubmitDoneVisibility = true;
                        // Flash is stored first and NVRam second, each followed by a 2 s pause,
                        // and the task keeps this order.
                        KLboxModel.StoreParameterToFlash();
                        Thread.Sleep(2000);
                        KLboxModel.StoreParameterToNVRam();
                        Thread.Sleep(2000);
                        SubmitDoneVisibility = false;
                    },
                    this);
        }

        /// <summary>
        /// Lists the visible entries shown inside the selected group. These are parameters with the
        /// same GroupId that are not one of the listed group types, plus every entry whose
        /// BaseGroupId equals that GroupId, which is how subgroups appear. For GroupId 5, a float
        /// with GroupId 5 and a ParameterGroup with BaseGroupId 5 are listed. A ParameterGroup with
        /// GroupId 5 and another BaseGroupId is not. With no selection the list is empty.
        /// </summary>
        public BindingList<ParameterBase> ChildrenOfSelectedParameter
        {
            get
            {
                if (_childrenOfSelectedParameter == null)
                {
                    _childrenOfSelectedParameter = new BindingList<ParameterBase>();

                    if (SelectedParameter != null)
                    {
                        // The negation covers the whole parenthesis: an entry passes the first
                        // half only if its GroupId matches and its exact type is none of the
                        // listed group types.
                        foreach (var parameter in KLboxModel.CompleteParameterList.Where(x =>
                            !(x.GroupId != SelectedParameter.GroupId || x.GetType() == typeof(ParameterGroup)
                            || x.GetType() == typeof(ParameterHomeRightGroup) || x.GetType() == typeof(ParameterVirtualGroup)
                            || x.GetType() == typeof(ParameterVirtualGroupWithAction)
                            || x.GetType() == typeof(ParameterGroupWithAction)
                            || x.GetType() == typeof(ParameterGroupWithMsgAndAction)
                            || x.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled))
                            || x.BaseGroupId == SelectedParameter.GroupId))
                        {
                            // Visibility is checked when the list is built. A later change of
                            // IsElementVisible shows only after the cache is reset.
                            if (parameter.IsElementVisible)
                                _childrenOfSelectedParameter.Add(parameter);
                        }
                    }
                }
                return _childrenOfSelectedParameter;
            }
            // Navigation assigns null here, which both drops the cache and raises the change, so
            // the bound view re-reads and the getter rebuilds.
            set
            {
                _childrenOfSelectedParameter = value;
                OnPropertyChanged("ChildrenOfSelectedParameter");
            }
        }

        /// <summary>
        /// Parameters with GroupId 0. Once built, the list is kept until the setter replaces it, so
        /// it reflects the model that was current at its first read.
        /// </summary>
        public BindingList<ParameterBase> RootGroupsParameter
        {
            get
            {
                if (_rootGroupsParameter == null)
                {
                    _rootGroupsParameter = new BindingList<ParameterBase>();
                    foreach (var parameter in KLboxModel.CompleteParameterList.Where(x => x.GroupId == 0))
                        _rootGroupsParameter.Add(parameter);
                }
                return _rootGroupsParameter;
            }
            set
            {
                _rootGroupsParameter = value;
                OnPropertyChanged("RootGroupsParameter");
            }
        }

        /// <summary>
        /// Left home column: every parameter whose BaseGroupId is 1, with no visibility filter.
        /// DeviceConnectionLost clears this field and the right column so that the next model fills
        /// them.
        /// </summary>
        public BindingList<ParameterBase> HomeLeftGroupsParameter
        {
            get
            {
                if (_homeLeftGroupsParameter == null)
                {
                    _homeLeftGroupsParameter = new BindingList<ParameterBase>();
                    foreach (var parameter in KLboxModel.CompleteParameterList.Where(x => x.BaseGroupId == 1))
                        _homeLeftGroupsParameter.Add(parameter);
                }
                return _homeLeftGroupsParameter;
            }
            set
            {
                _homeLeftGroupsParameter = value;
                OnPropertyChanged("HomeLeftGroupsParameter");
            }
        }

        /// <summary>
        /// Right home column: BaseGroupId 2, unfiltered. Each read also assigns null to
        /// ParameterGroupsParameter, which drops that cache and raises its change, so the subgroup
        /// list is rebuilt after every read of this column.
        /// </summary>
        public BindingList<ParameterBase> HomeRightGroupsParameter
        {
            get
            {
                if (_homeRightGroupsParameter == null)
                {
                    _homeRightGroupsParameter = new BindingList<ParameterBase>();
                    foreach (var parameter in KLboxModel.CompleteParameterList.Where(x => x.BaseGroupId == 2))
                        _homeRightGroupsParameter.Add(parameter);
                }
                ParameterGroupsParameter = null;
                return _homeRightGroupsParameter;
            }
            set
            {
                _homeRightGroupsParameter = value;
                OnPropertyChanged("HomeRightGroupsParameter");
            }
        }

        /// <summary>
        /// Visible subgroups of the selection: entries whose BaseGroupId equals the selected
        /// GroupId and that are virtual groups or one of the listed group types. Plain members of
        /// the group come from ChildrenOfSelectedParameter. Empty with no selection.
        /// </summary>
        public BindingList<ParameterBase> ParameterGroupsParameter
        {
            get
            {
                if (_parameterGroupsParameter == null)
                {
                    _parameterGroupsParameter = new BindingList<ParameterBase>();
                    if (SelectedParameter != null)
                    {
                        foreach (var parameter in KLboxModel.CompleteParameterList.Where(x =>
                            ((x.BaseGroupId == SelectedParameter.GroupId)
                            && ((x.IsVirtualGroup == true) ||
                            (x.GetType() == typeof(ParameterGroup)) ||
                            (x.GetType() == typeof(ParameterVirtualGroup)) ||
                            (x.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled)) ||
                            (x.GetType() == typeof(ParameterGroupWithMsgAndAction)) ||
                            (x.GetType() == typeof(ParameterGroupWithAction))))))
                            if (parameter.IsElementVisible)
                                _parameterGroupsParameter.Add(parameter);
                    }
                }
                return _parameterGroupsParameter;
            }
            set
            {
                _parameterGroupsParameter = value;
                OnPropertyChanged("ParameterGroupsParameter");
            }
        }

        /// <summary>
        /// The setter replaces the stack without moving the CollectionChanged subscription.
        /// DeviceConnectionLost writes the field instead and subscribes its new stack itself.
        /// </summary>
        public ObservableStack<ViewTypeViewModelBase> ViewStack
        {
            get
            {
                return _viewStack;
            }
            set
            {
                _viewStack = value;
                OnPropertyChanged("ViewStack");
            }
        }
        /// <summary>
        /// The top of the stack. _viewStack_CollectionChanged announces it again after every push
        /// and pop.
        /// </summary>
        public ViewModelBase SelectedView
        {
            get
            {
                return ViewStack.Peek();
            }
        }

        #endregion
        #region Commands Properties
        /// <summary>
        /// Working copy taken by the SelectedParameter setter. Edit views change this copy, and OK
        /// writes it, or in some branches the original. It raises no change itself, so increment
        /// and decrement raise 'EditParameter' by hand.
        /// </summary>
        public ParameterBase EditParameter { get; set; }
        /// <summary>
        /// One command serves OK and the value buttons. Its parameter string picks the action in
        /// CmdEditParameter, and CanCmdEditParameter can disable only increment and decrement.
        /// </summary>
        public ICommand EditParameterCommand
        {
            get
            {
                if (editParameterCommand == null)
                {
                    editParameterCommand = new RelayCommand(
                        param => CmdEditParameter(param),
                        param => CanCmdEditParameter(param)
                        );
                }
                return editParameterCommand;
            }
        }
        /// <summary>
        /// Dispatches on the command parameter string: a refresh request, increment, decrement,
        /// 'Inherit', which applies the edit, and any other string, which confirms an entry or
        /// message view of a group. Under 'Inherit' the exact type of the edit copy picks a branch.
        /// Each branch decides whether the copy or the original is written, whether data is stored,
        /// and how many views are popped.
        /// </summary>
        private void CmdEditParameter(object parameter)
        {
            string param = parameter.ToString();
            // Lets an edit view ask for the OK button to be re-evaluated after its input changed.
            if (param.Equals("HasOkButtonVisibilityChanged"))
            {
                OnPropertyChanged("IsOkButtonVisible");
            }
            else if (param.Equals("IncrementTempValue"))
            {
                // Increment and decrement act on the copy only; nothing reaches the device until
                // OK. Without an editable copy nothing happens, and CanCmdEditParameter keeps
                // these buttons disabled.
                EditableParameterBase parameterBase = EditParameter as EditableParameterBase;
                if (parameterBase != null)
                {
                    parameterBase.ValueIncrement();
                    OnPropertyChanged("EditParameter");
                }
            }
            else if (param.Equals("DecrementTempValue"))
            {
                EditableParameterBase parameterBase = EditParameter as EditableParameterBase;
                if (parameterBase != null)
                {
                    parameterBase.ValueDecrement();
                    OnPropertyChanged("EditParameter");
                }
            }
            else if (param.Equals("Inherit"))
            {
                // Nothing happens when the copy is not an EditableParameterBase.
                EditableParameterBase parameterBase = EditParameter as EditableParameterBase;
                if (parameterBase != null)
                {
                    if (parameterBase.GetType() == typeof(ParameterVirtualMultiStateBetriebsart))
                    {
                        // Betriebsart sets the chosen key on the copy on every OK, before
                        // CheckEcoBeforeChange is asked, and the message texts below test this
                        // value. When the check is not needed the value is written at once.
                        // Otherwise the first OK shows a message, and a second OK on that message
                        // decides.
                        parameterBase.RawValue = SelectedValueString.Key;

                        if (((ParameterVirtualMultiStateBetriebsart)parameterBase).CheckEcoBeforeChange())
                        {
                            // Second OK, given on the message view. In IstSommer the value is
                            // written and two views are popped, the message and the state editor.
                            // Otherwise only the message is popped, leaving the state editor open
                            // for another choice.
                            if (ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                            {
                                if (((ParameterVirtualMultiStateBetriebsart)parameterBase).IstSommer)
                                {
                                    KLboxModel.WriteParameterToDevice(parameterBase);
                                    StoreData();
                                    PopMenueStack();
                                    PopMenueStack();
                                    OnPropertyChanged("SelectedParameter");
                                    OnPropertyChanged("IsOkButtonVisible");
                                    OnPropertyChanged("IsBackButtonVisible");
                                    OnPropertyChanged("IsHomeButtonVisible");
                                    return;//sonst wird PopMenueStack noch 2x aufmgerufen
                                }
                                else
                                {
                                    PopMenueStack();
                                    return;
                                }
                            }
                            else
                            {
                                // First OK. The text is set on the original because the pushed
                                // message view carries SelectedParameter. Raw value 5 and raw
                                // value 4 each get their own text, and the case outside IstSommer
                                // gets a third; other raw values in IstSommer keep whatever text
                                // the original already had.
                                if (((ParameterVirtualMultiStateBetriebsart)parameterBase).IstSommer)
                                {
                                    if (parameterBase.RawValue == "5")
                                        ((ParameterVirtualMultiStateBetriebsart)SelectedParameter).ActualMessage = "ECO-Abluft-Betrieb in Verbindung mit raumluftabhängiger Feuerstätte nicht zulässig. Für den Luftausgleich Fenster öffnen.";
                                    if (parameterBase.RawValue == "4")
                                        ((ParameterVirtualMultiStateBetriebsart)SelectedParameter).ActualMessage = "Für den Luftausgleich Fenster öffnen.";
                                    ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                    OnPropertyChanged("IsOkButtonVisible");
                                    OnPropertyChanged("IsHomeButtonVisible");
                                    return;//sonst wird PopMenueStack noch 2x aufmgerufen
                                }
                                else
                                {
                                    ((ParameterVirtualMultiStateBetriebsart)SelectedParameter).ActualMessage = "Betriebsart im Winterbetrieb nicht möglich";
                                    ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                    OnPropertyChanged("IsOkButtonVisible");
                                    OnPropertyChanged("IsHomeButtonVisible");
                                    return;//sonst wird PopMenueStack noch 2x aufmgerufen
                                }
                            }
                        }
                        else
                        {
                            // The check does not apply, so the copy is written and stored directly
                            // and the state editor is popped.
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            PopMenueStack();
                            OnPropertyChanged("SelectedParameter");
                            OnPropertyChanged("IsOkButtonVisible");
                            OnPropertyChanged("IsBackButtonVisible");
                            OnPropertyChanged("IsHomeButtonVisible");
                            return;//sonst wird PopMenueStack noch 1x aufmgerufen
                        }
                    }
                    else if (parameterBase.GetType() == typeof(ParameterEnOceanDeviceEdit))
                    {
                        // Only the sensor name sub-view is handled here. The command is set on the
                        // original, written, the name view popped and the data stored. OK on the
                        // device edit view itself matches no branch and changes nothing.
                        if (ViewStack.First().GetType() == typeof(ParameterEnOceanNameEditViewTypeViewModel))
                        {
                            ((ParameterEnOceanDeviceEdit)SelectedParameter).ParameterCommand = "SubmitSensorName";
                            KLboxModel.WriteParameterToDevice((ParameterEnOceanDeviceEdit)SelectedParameter);
                            PopMenueStack();
                            StoreData();
                            OnPropertyChanged("IsOkButtonVisible");
                            return;//sonst wird PopMenueStack noch 1x aufmgerufen
                        }

                    }

                    else if (parameterBase.GetType() == typeof(ParameterKlBoxAutoSuche))
                    {
                        // The first view decides which command the device receives through the
                        // original: submit the start address, submit the sensor name, or save the
                        // received data. Only the save is followed by StoreData, and each case
                        // pops one view.
                        if (ViewStack.First().GetType() == typeof(ParameterKlBoxStartAddrEditViewTypeViewModel))
                        {

                            ((ParameterKlBoxAutoSuche)SelectedParameter).ParameterCommand = "SubmitStartAddr";
                            KLboxModel.WriteParameterToDevice((ParameterKlBoxAutoSuche)SelectedParameter);
                            PopMenueStack();
                            OnPropertyChanged("IsOkButtonVisible");
                            return;//sonst wird PopMenueStack noch 1x aufmgerufen
                        }
                        else if (ViewStack.First().GetType() == typeof(ParameterEnOceanNameEditViewTypeViewModel))
                        {
                            ((ParameterKlBoxAutoSuche)SelectedParameter).ParameterCommand = "SubmitSensorName";
                            KLboxModel.WriteParameterToDevice((ParameterKlBoxAutoSuche)SelectedParameter);
                            PopMenueStack();
                            OnPropertyChanged("IsOkButtonVisible");
                            return;//sonst wird PopMenueStack noch 1x aufmgerufen
                        }
                        else
                        {

                            ((ParameterKlBoxAutoSuche)SelectedParameter).ParameterCommand = "SaveDeviceData";
                            KLboxModel.WriteParameterToDevice((ParameterKlBoxAutoSuche)SelectedParameter);
                            StoreData();
                            PopMenueStack();
                            OnPropertyChanged("IsOkButtonVisible");
                            return;//sonst wird PopMenueStack noch 1x aufmgerufen
                        }

                    }
                    else if (parameterBase.GetType() == typeof(ParameterKlappeScheduleEdit))
                    {
                        // The Klappe edit schedule goes through three states. Day selection is
                        // tested on the original, the two later states on the copy, whose state
                        // ChangeView and this branch move forward.
                        if (((ParameterKlappeScheduleEdit)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            // Deep clones keep the edits in SelectedZpKlappe apart from the
                            // parameter's day data until OK stores them. Both copy and original
                            // move to EDIT_VALUES, so reselection keeps this copy and Back can
                            // test the original.
                            SelectedZpKlappe.Tag = ((ParameterKlappeScheduleEdit)parameterBase).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedZpKlappe.AuswahlTage = ((ParameterKlappeScheduleEdit)parameterBase).AuswahlTageBoolean.DeepClone();
                            SelectedZpKlappe.FillVentStepSelectionWithoutZone();
                            ((ParameterKlappeScheduleEdit)parameterBase).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterKlappeScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ViewStack.Push(new ParameterZp_KlappeEditViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterKlappeScheduleEdit)parameterBase).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                        {
                            ((ParameterKlappeScheduleEdit)parameterBase).StoreZp = SelectedZpKlappe;
                            // Final OK: the whole edited day reaches the device through StoreZp.
                            // The original then returns to day selection before the loop, so the
                            // setter, which now sees DAY_SELECTION, takes a fresh copy at every
                            // step.
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            ((ParameterKlappeScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                            SelectedParameter = null;
                            // Pops until the top view shows another parameter. With Home,
                            // Group(G), DaySelection(P) and Edit(P), it pops Edit, sees P, pops
                            // DaySelection and stops at G, which becomes the selection. A view
                            // below the schedule views must carry a non-null parameter. The null
                            // assignment just before the loop is ignored by the setter.
                            do
                            {
                                PopMenueStack();
                                SelectedParameter = ViewStack.Peek().Parameter;
                            } while (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleEdit));
                        }
                        else if (((ParameterKlappeScheduleEdit)parameterBase).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                        {
                            // OK on a single value. The time or step picked in ChangeView is
                            // written into SelectedZpKlappe, and the updated day goes to the
                            // device at once. The time or step view is popped, and the copy
                            // returns to EDIT_VALUES, ready for the next element.
                            switch (SelectedZpKlappe.SelectedElementType)
                            {
                                case ZpKlappeSelectedElementType.StartZeitSeg1:
                                case ZpKlappeSelectedElementType.StartZeitSeg2:
                                    SelectedZpKlappe.SetzeZeitImZeitprogramm();
                                    break;
                                case ZpKlappeSelectedElementType.StufeSeg1:
                                case ZpKlappeSelectedElementType.StufeSeg2:
                                    SelectedZpKlappe.SetzeModusImZeitprogramm();
                                    break;
                            }
                            ((ParameterKlappeScheduleEdit)parameterBase).StoreZp = SelectedZpKlappe;
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            PopMenueStack();
                            ((ParameterKlappeScheduleEdit)parameterBase).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        }
                    }
                    else if (parameterBase.GetType() == typeof(ParameterLuftScheduleEdit))
                    {
                        // Luft follows the same three states as Klappe, with six segments instead
                        // of two.
                        if (((ParameterLuftScheduleEdit)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedZpLuft.Tag = ((ParameterLuftScheduleEdit)parameterBase).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedZpLuft.AuswahlTage = ((ParameterLuftScheduleEdit)parameterBase).AuswahlTageBoolean.DeepClone();
                            SelectedZpLuft.FillVentStepSelectionWithoutZone();
                            ((ParameterLuftScheduleEdit)parameterBase).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterLuftScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ViewStack.Push(new ParameterZp_LuftEditViewTypeViewModel() { Parameter = SelectedParameter });

                        }
                        else if (((ParameterLuftScheduleEdit)parameterBase).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                        {
                            ((ParameterLuftScheduleEdit)parameterBase).StoreZp = SelectedZpLuft;

                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            ((ParameterLuftScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                            SelectedParameter = null;
                            do
                            {
                                PopMenueStack();
                                SelectedParameter = ViewStack.Peek().Parameter;
                            } while (SelectedParameter.GetType() == typeof(ParameterLuftScheduleEdit));
                        }
                        else if (((ParameterLuftScheduleEdit)parameterBase).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                        {
                            // Segments 1 to 6 are time edits or step edits. An element type in
                            // neither group changes nothing in SelectedZpLuft, but the day is
                            // still written and stored.
                            switch (SelectedZpLuft.SelectedElementType)
                            {
                                case ZpLuftSelectedElementType.StartZeitSeg1:
                                case ZpLuftSelectedElementType.StartZeitSeg2:
                                case ZpLuftSelectedElementType.StartZeitSeg3:
                                case ZpLuftSelectedElementType.StartZeitSeg4:
                                case ZpLuftSelectedElementType.StartZeitSeg5:
                                case ZpLuftSelectedElementType.StartZeitSeg6:
                                    SelectedZpLuft.SetzeZeitImZeitprogramm();
                                    break;
                                case ZpLuftSelectedElementType.StufeSeg1:
                                case ZpLuftSelectedElementType.StufeSeg2:
                                case ZpLuftSelectedElementType.StufeSeg3:
                                case ZpLuftSelectedElementType.StufeSeg4:
                                case ZpLuftSelectedElementType.StufeSeg5:
                                case ZpLuftSelectedElementType.StufeSeg6:
                                    SelectedZpLuft.SetzeLuftstufeImZeitprogramm();
                                    break;
                            }
                            ((ParameterLuftScheduleEdit)parameterBase).StoreZp = SelectedZpLuft;
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            PopMenueStack();
                            ((ParameterLuftScheduleEdit)parameterBase).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        }
                    }

                    else if (parameterBase.GetType() == typeof(ParameterKlappeScheduleShow))
                    {
                        // The state is read from the original, which moves to SHOW_PLOT, as for
                        // the edit schedules: OK on the plot leaves. Back tests the original to
                        // return to day selection.
                        if (((ParameterKlappeScheduleShow)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            // The chosen day is cloned into SelectedZpKlappe and turned into graph
                            // data on the original before the plot view is pushed. The show
                            // branches write nothing to the device and start no store.
                            SelectedZpKlappe.Tag = ((ParameterKlappeScheduleShow)parameterBase).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedZpKlappe.AuswahlTage = ((ParameterKlappeScheduleShow)parameterBase).AuswahlTageBoolean.DeepClone();
                            SelectedZpKlappe.FillVentStepSelectionWithoutZone();
                            ((ParameterKlappeScheduleShow)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterKlappeScheduleShow)SelectedParameter).CreateGraphDataFromSchedule(SelectedZpKlappe.Tag);
                            ViewStack.Push(new ParameterZp_KlappeShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            ((ParameterKlappeScheduleShow)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                            SelectedParameter = null;
                            // Leaving the plot pops every view of this show parameter, the same
                            // way the edit schedules do after their final OK.
                            do
                            {
                                PopMenueStack();
                                SelectedParameter = ViewStack.Peek().Parameter;
                            } while (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleShow));
                        }
                    }
                    else if (parameterBase.GetType() == typeof(ParameterLuftScheduleShow))
                    {
                        if (((ParameterLuftScheduleShow)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedZpLuft.Tag = ((ParameterLuftScheduleShow)parameterBase).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedZpLuft.AuswahlTage = ((ParameterLuftScheduleShow)parameterBase).AuswahlTageBoolean.DeepClone();
                            SelectedZpLuft.FillVentStepSelectionWithoutZone();
                            ((ParameterLuftScheduleShow)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterLuftScheduleShow)SelectedParameter).CreateGraphDataFromSchedule(SelectedZpLuft.Tag);
                            ViewStack.Push(new ParameterZp_LuftShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            ((ParameterLuftScheduleShow)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                            SelectedParameter = null;
                            do
                            {
                                PopMenueStack();
                                SelectedParameter = ViewStack.Peek().Parameter;
                            } while (SelectedParameter.GetType() == typeof(ParameterLuftScheduleShow));
                        }
                    }
                    else if (parameterBase.GetType() == typeof(ParameterString))
                    {
                        // The original is written, not the copy, because Edit placed the text in
                        // the original's SelectedValue before the string editor opened.
                        KLboxModel.WriteParameterToDevice((ParameterString)SelectedParameter);
                        PopMenueStack(); StoreData();
                        OnPropertyChanged("IsOkButtonVisible");
                        return;//sonst wird PopMenueStack noch 1x aufmgerufen
                    }
                    else if (parameterBase.GetType() == typeof(ParameterKlappeScheduleCopy))
                    {
                        // A copy schedule takes two OKs. The first clones the source day into the
                        // shared working object and pushes the target day selection. The second
                        // clones the target days, writes and stores, then pops every copy view.
                        // Here the state is read from the copy, which Edit set to
                        // SOURCE_DAY_SELECTION together with the original.
                        if (((ParameterKlappeScheduleCopy)parameterBase).ViewState == ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION)
                        {
                            SelectedZpKlappe.Tag = ((ParameterKlappeScheduleCopy)parameterBase).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedZpKlappe.AuswahlTage = ((ParameterKlappeScheduleCopy)parameterBase).AuswahlTageBoolean.DeepClone();
                            ((ParameterKlappeScheduleCopy)parameterBase).ViewState = ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION;
                            ViewStack.Push(new ParameterZp_KlappeCopyDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            SelectedZpKlappe.AuswahlTargetTage = ((ParameterKlappeScheduleCopy)parameterBase).AuswahlZielTageBoolean.DeepClone();
                            ((ParameterKlappeScheduleCopy)parameterBase).StoreZp = SelectedZpKlappe;
                            // The working object carries the source day, the source day selection
                            // and the target days, all of which reach the device together through
                            // StoreZp.
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            SelectedParameter = null;
                            do
                            {
                                PopMenueStack();
                                SelectedParameter = ViewStack.Peek().Parameter;
                            } while (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleCopy));
                        }
                    }
                    else if (parameterBase.GetType() == typeof(ParameterLuftScheduleCopy))
                    {
                        // Luft copy schedules take the same two steps as Klappe.
                        if (((ParameterLuftScheduleCopy)parameterBase).ViewState == ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION)
                        {
                            SelectedZpLuft.Tag = ((ParameterLuftScheduleCopy)parameterBase).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedZpLuft.AuswahlTage = ((ParameterLuftScheduleCopy)parameterBase).AuswahlTageBoolean.DeepClone();
                            ((ParameterLuftScheduleCopy)parameterBase).ViewState = ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION;
                            ViewStack.Push(new ParameterZp_LuftCopyDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            SelectedZpLuft.AuswahlTargetTage = ((ParameterLuftScheduleCopy)parameterBase).AuswahlZielTageBoolean.DeepClone();
                            ((ParameterLuftScheduleCopy)parameterBase).StoreZp = SelectedZpLuft;
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            SelectedParameter = null;
                            do
                            {
                                PopMenueStack();
                                SelectedParameter = ViewStack.Peek().Parameter;
                            } while (SelectedParameter.GetType() == typeof(ParameterLuftScheduleCopy));
                        }
                    }
                    else if (parameterBase.GetType() == typeof(ParameterMultiStateWithEnterMsg) && ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                    {
                        // After the entry message is confirmed, the message view is replaced by
                        // the state editor for the same parameter, with the current state
                        // preselected. Since the message is gone, the next OK reaches the generic
                        // branch below.
                        ViewStack.Pop();
                        SelectedValueString = ((ParameterMultiStateWithEnterMsg)SelectedParameter).ActualState();
                        ViewStack.Push(new ParameterMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                        OnPropertyChanged("IsBackButtonVisible");
                        return;
                    }
                    else if (parameterBase.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                    {
                        // Each OK advances the copy's ViewState by one until
                        // ZusammenfassungWeiter. OK on that page creates the installation document
                        // and pops the view. Back steps the copy back by one while it is above
                        // Auswahl, so the enum values must ascend in page order.
                        if (((ParameterInbetriebnahmeAbschluss)parameterBase).ViewState < InbetriebnahmeViewState.InbetriebnahmeViewState_ZusammenfassungWeiter)
                        {
                            ((ParameterInbetriebnahmeAbschluss)parameterBase).ViewState++;
                        }
                        else
                        {
                            KLboxModel.CreateInstallationDokument(parameterBase);
                            PopMenueStack();
                            OnPropertyChanged("IsOkButtonVisible");
                        }
                    }
                    else if (parameterBase.GetType() == typeof(ParameterVirtualMultiStateWithConfirmation))
                    {
                        // For the confirmation type, choosing key '0' just pops without writing.
                        // Any other key first shows a message. OK on that message pops it, writes
                        // the key, stores and pops the editor, two pops in total.
                        if (ViewStack.First().GetType() != typeof(MessageViewTypeViewModel))
                        {
                            if (SelectedValueString.Key == "0")
                            {
                                PopMenueStack();
                                OnPropertyChanged("IsOkButtonVisible");
                                OnPropertyChanged("IsHomeButtonVisible");
                                return;
                            }
                            else
                            {
                                ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                OnPropertyChanged("IsOkButtonVisible");
                                OnPropertyChanged("IsHomeButtonVisible");
                            }
                        }
                        else
                        {
                            // The message is popped directly so that the following PopMenueStack
                            // removes the state editor.
                            ViewStack.Pop();
                            parameterBase.RawValue = SelectedValueString.Key;
                            OnPropertyChanged("IsBackButtonVisible");
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            PopMenueStack();
                            OnPropertyChanged("IsOkButtonVisible");
                        }
                    }
                    else
                    {

                        // Generic OK. For the four listed state types the chosen key replaces the
                        // copy's raw value; other types already hold the value their edit view set
                        // on the copy.
                        if (parameterBase.GetType() == typeof(ParameterMultiState))
                            parameterBase.RawValue = SelectedValueString.Key;
                        if (parameterBase.GetType() == typeof(ParameterMultiStateWithEnterMsg))
                            parameterBase.RawValue = SelectedValueString.Key;
                        if (parameterBase.GetType() == typeof(ParameterVirtualMultiState))
                            parameterBase.RawValue = SelectedValueString.Key;
                        if (parameterBase.GetType() == typeof(ParameterDataset))
                            parameterBase.RawValue = SelectedValueString.Key;
                        // After a code input is written, the code view and the view below it are
                        // popped. The parameter of that lower view becomes the selection and is
                        // shown again as a list view, with its children rebuilt.
                        if (parameterBase.GetType() == typeof(ParameterCodeInput))
                        {
                            KLboxModel.WriteParameterToDevice(parameterBase);
                            StoreData();
                            ViewStack.Pop();
                            SelectedParameter = ViewStack.Peek().Parameter;
                            ViewStack.Pop();
                            ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });
                            _childrenOfSelectedParameter = null;
                            OnPropertyChanged("SelectedParameter");
                            OnPropertyChanged("IsBackButtonVisible");
                            OnPropertyChanged("IsHomeButtonVisible");
                            return;
                        }


                        if (parameterBase.GetType() == typeof(ParameterFloat))
                        {
                            // Writing parameter 840 is preceded by a write of 839, SubId 0, raw
                            // value 1, through a separate ParameterFloat. Both writes keep this
                            // order.
                            if (parameterBase.ParaId == 840)
                            {
                                ParameterFloat par = new ParameterFloat();
                                par.ParaId = 839;
                                par.SubId = 0;
                                par.RawValue = "1";
                                KLboxModel.WriteParameterToDevice(par);
                            }
                        }
                        // Default path: write the copy, start the background store, pop the
                        // editor.
                        KLboxModel.WriteParameterToDevice(parameterBase);
                        StoreData();
                        PopMenueStack();
                        OnPropertyChanged("IsOkButtonVisible");

                    }
                }
            }
            else
            {
                // Any other command string confirms an entry or message view of a group, and a
                // selection is required. For a disabled ParameterGroupWithEnterMsgIfDisabled, its
                // message view is swapped for the group view.
                if (SelectedParameter.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled))
                {
                    ViewStack.Pop();
                    ViewStack.Push(new ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel() { Parameter = SelectedParameter });
                    OnPropertyChanged("IsOkButtonVisible");
                }
                else if (SelectedParameter.GetType() == typeof(ParameterGroupWithAction)
                    || SelectedParameter.GetType() == typeof(ParameterVirtualGroupWithAction))
                {
                    // For groups with actions, the state of the top entry of ParameterToExitFirst
                    // selects the step. GroupEntered does nothing. OnEnter replaces the message
                    // view with the group view and runs the enter actions. OnLeaveBack and
                    // OnLeaveHome pop the message view, run the leave actions and then leave the
                    // group.
                    if (ParameterToExitFirst.Count > 0)
                    {
                        if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterGroupWithAction))
                        {
                            switch (((ParameterGroupWithAction)ParameterToExitFirst.Peek()).ViewState)
                            {
                                case ParameterGroupWithAction.ViewState_e.ViewState_GroupEntered:
                                    break;

                                case ParameterGroupWithAction.ViewState_e.ViewState_OnEnter:
                                    ViewStack.Pop();
                                    ((ParameterGroupWithAction)ParameterToExitFirst.Peek()).ViewState = ParameterGroupWithAction.ViewState_e.ViewState_GroupEntered;
                                    ViewStack.Push(new ParameterGroupWithActionViewTypeViewModel() { Parameter = SelectedParameter });
                                    OnPropertyChanged("IsOkButtonVisible");
                                    ParameterGroupWithAction par = SelectedParameter as ParameterGroupWithAction;
                                    if (par != null)
                                    {
                                        foreach (var action in par.ActionOnEnter)
                                        {
                                            switch (action.Command)
                                            {
                                                // ParaAccessWrite writes Value to ParaId and SubId
                                                // through a new ParameterFloat. Both ids must parse
                                                // as ushort. With ParaId '120' and SubId '3',
                                                // parameter 120/3 is written; with SubId '3a' or
                                                // ParaId '70000' the write is skipped. The same out
                                                // variable is reused for both ids.
                                                case ("ParaAccessWrite"):
                                                    ParameterFloat writeablePar = new ParameterFloat();
                                                    ushort paraId;
                                                    bool successfull = true;
                                                    successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                    writeablePar.ParaId = paraId;
                                                    successfull &= ushort.TryParse(action.SubId, out paraId);
                                                    writeablePar.SubId = paraId;
                                                    writeablePar.RawValue = action.Value;
                                                    if (successfull)
                                                        KLboxModel.WriteParameterToDevice(writeablePar);
                                                    break;

                                                // ConnectDevice searches the configured serial port
                                                // at exactly one address, ConnectAddr parsed as a
                                                // byte. Text that does not parse, such as '300',
                                                // leaves the address at 0. With an empty port string
                                                // the action is skipped; otherwise the first device
                                                // found is handed to the model.
                                                case ("ConnectDevice"):
                                                    HERMESParaInterface HeSPPara = new HERMESParaInterface();
                                                    byte SerialInterfaceConnectAddr;
                                                    byte.TryParse(action.ConnectAddr, out SerialInterfaceConnectAddr);
                                                    if (KLboxModel.SerialInterfacePortString != string.Empty)
                                                        if (HeSPPara.HeSpV2LookForDevices(KLboxModel.SerialInterfacePortString, SerialInterfaceConnectAddr, SerialInterfaceConnectAddr, true, true) > 0)
                                                            if (HeSPPara.Devices.Count > 0)
                                                                KLboxModel.InitializeHespDevice(HeSPPara, HeSPPara.Devices[0]);


                                                    break;
                                            }
                                        }

                                    }
                                    break;
                                // Leaving: the message view is popped first, then the leave
                                // actions run. After that, Back pops the group view and selects
                                // the parameter of the view below it, while Home pops down to
                                // home.
                                case ParameterGroupWithAction.ViewState_e.ViewState_OnLeaveBack:
                                case ParameterGroupWithAction.ViewState_e.ViewState_OnLeaveHome:
                                    {
                                        ViewStack.Pop();
                                        ParameterGroupWithAction leavePar = ParameterToExitFirst.Peek() as ParameterGroupWithAction;
                                        if (leavePar != null)
                                        {
                                            foreach (var action in leavePar.ActionOnLeave)
                                            {
                                                switch (action.Command)
                                                {
                                                    case ("ParaAccessWrite"):
                                                        ParameterFloat writeablePar = new ParameterFloat();
                                                        ushort paraId;
                                                        bool successfull = true;
                                                        successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                        writeablePar.ParaId = paraId;
                                                        successfull &= ushort.TryParse(action.SubId, out paraId);
                                                        writeablePar.SubId = paraId;
                                                        writeablePar.RawValue = action.Value;
                                                        if (successfull)
                                                            KLboxModel.WriteParameterToDevice(writeablePar);
                                                        break;

                                                    // DisconnectDevice shuts the model's serial
                                                    // interface, if there is one, and releases the
                                                    // device the model holds for it.
                                                    case ("DisconnectDevice"):
                                                        if (KLboxModel.SerialParaInterface != null)
                                                            KLboxModel.SerialParaInterface.ShutDown();
                                                        KLboxModel.DeInitializeHespDevice();
                                                        break;
                                                }
                                            }
                                        }

                                        // The enclosing exact-type test on the top entry
                                        // guarantees that the cast to leavePar succeeded.
                                        if (leavePar.ViewState == ParameterGroupWithAction.ViewState_e.ViewState_OnLeaveBack)
                                        {
                                            ViewStack.Pop();
                                            SelectedParameter = ViewStack.Peek().Parameter;
                                            ChildrenOfSelectedParameter = null;
                                            // Home has been reached. The setter cannot clear the
                                            // selection, so the field is nulled and the change
                                            // raised directly.
                                            if (ViewStack.Count == 1)
                                            {
                                                _selectedParameter = null;
                                                OnPropertyChanged("SelectedParameter");
                                            }

                                        }
                                        if (leavePar.ViewState == ParameterGroupWithAction.ViewState_e.ViewState_OnLeaveHome)
                                        {
                                            while (ViewStack.Count > 1)
                                            {
                                                PopMenueStack();
                                            }
                                            ChildrenOfSelectedParameter = null;
                                            ParameterGroupsParameter = null;
                                        }
                                        OnPropertyChanged("IsBackButtonVisible");
                                        OnPropertyChanged("IsHomeButtonVisible");
                                        // The group's exit entry is removed only after its leave
                                        // actions have run.
                                        ParameterToExitFirst.Pop();
                                        return;//innerer Block für Rückkehr zufn notwendig
                                    }
                            }

                            }
                            
                        // This test runs after the block above even when that block matched, but
                        // the top entry has a single exact type, so at most one of the two blocks
                        // acts.
                        if(ParameterToExitFirst.Peek().GetType() == typeof(ParameterVirtualGroupWithAction))
                        {
                            // The virtual variant repeats the same steps for
                            // ParameterVirtualGroupWithAction.
                            switch (((ParameterVirtualGroupWithAction)ParameterToExitFirst.Peek()).ViewState)
                            {
                                case ParameterVirtualGroupWithAction.ViewState_e.ViewState_GroupEntered:
                                    break;

                                case ParameterVirtualGroupWithAction.ViewState_e.ViewState_OnEnter:
                                    ViewStack.Pop();
                                    ((ParameterVirtualGroupWithAction)ParameterToExitFirst.Peek()).ViewState = ParameterVirtualGroupWithAction.ViewState_e.ViewState_GroupEntered;
                                    ViewStack.Push(new ParameterGroupWithActionViewTypeViewModel() { Parameter = SelectedParameter });
                                    OnPropertyChanged("IsOkButtonVisible");
                                    ParameterVirtualGroupWithAction par = SelectedParameter as ParameterVirtualGroupWithAction;
                                    if (par != null)
                                    {
                                        foreach (var action in par.ActionOnEnter)
                                        {
                                            switch (action.Command)
                                            {
                                                case ("ParaAccessWrite"):
                                                    ParameterFloat writeablePar = new ParameterFloat();
                                                    ushort paraId;
                                                    bool successfull = true;
                                                    successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                    writeablePar.ParaId = paraId;
                                                    successfull &= ushort.TryParse(action.SubId, out paraId);
                                                    writeablePar.SubId = paraId;
                                                    writeablePar.RawValue = action.Value;
                                                    if (successfull)
                                                        KLboxModel.WriteParameterToDevice(writeablePar);
                                                    break;

                                                case ("ConnectDevice"):
                                                    HERMESParaInterface HeSPPara = new HERMESParaInterface();
                                                    byte SerialInterfaceConnectAddr;
                                                    byte.TryParse(action.ConnectAddr, out SerialInterfaceConnectAddr);
                                                    if (KLboxModel.SerialInterfacePortString != string.Empty)
                                                        if (HeSPPara.HeSpV2LookForDevices(KLboxModel.SerialInterfacePortString, SerialInterfaceConnectAddr, SerialInterfaceConnectAddr, true, true) > 0)
                                                            if (HeSPPara.Devices.Count > 0)
                                                                KLboxModel.InitializeHespDevice(HeSPPara, HeSPPara.Devices[0]);


                                                    break;
                                            }
                                        }

                                    }
                                    break;
                                case ParameterVirtualGroupWithAction.ViewState_e.ViewState_OnLeaveBack:
                                case ParameterVirtualGroupWithAction.ViewState_e.ViewState_OnLeaveHome:
                                    {
                                        ViewStack.Pop();
                                        ParameterVirtualGroupWithAction leavePar = ParameterToExitFirst.Peek() as ParameterVirtualGroupWithAction;
                                        if (leavePar != null)
                                        {
                                            foreach (var action in leavePar.ActionOnLeave)
                                            {
                                                switch (action.Command)
                                                {
                                                    case ("ParaAccessWrite"):
                                                        ParameterFloat writeablePar = new ParameterFloat();
                                                        ushort paraId;
                                                        bool successfull = true;
                                                        successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                        writeablePar.ParaId = paraId;
                                                        successfull &= ushort.TryParse(action.SubId, out paraId);
                                                        writeablePar.SubId = paraId;
                                                        writeablePar.RawValue = action.Value;
                                                        if (successfull)
                                                            KLboxModel.WriteParameterToDevice(writeablePar);
                                                        break;

                                                    case ("DisconnectDevice"):
                                                        if (KLboxModel.SerialParaInterface != null)
                                                            KLboxModel.SerialParaInterface.ShutDown();
                                                        KLboxModel.DeInitializeHespDevice();
                                                        break;
                                                }
                                            }
                                        }


                                        if (leavePar.ViewState == ParameterVirtualGroupWithAction.ViewState_e.ViewState_OnLeaveBack)
                                        {
                                            ViewStack.Pop();
                                            SelectedParameter = ViewStack.Peek().Parameter;
                                            ChildrenOfSelectedParameter = null;
                                            if (ViewStack.Count == 1)
                                            {
                                                _selectedParameter = null;
                                                OnPropertyChanged("SelectedParameter");
                                            }

                                        }
                                        if (leavePar.ViewState == ParameterVirtualGroupWithAction.ViewState_e.ViewState_OnLeaveHome)
                                        {
                                            while (ViewStack.Count > 1)
                                            {
                                                PopMenueStack();
                                            }
                                            ChildrenOfSelectedParameter = null;
                                            ParameterGroupsParameter = null;
                                        }
                                        OnPropertyChanged("IsBackButtonVisible");
                                        OnPropertyChanged("IsHomeButtonVisible");
                                        ParameterToExitFirst.Pop();
                                        return;//innerer Block für Rückkehr zufn notwendig
                                    }
                            }
                        }


                    }
                }
                else if (SelectedParameter.GetType() == typeof(ParameterGroupWithMsgAndAction))
                {
                    // A group with message and action uses only the first entry of ActionOnEnter
                    // or ActionOnLeave, written as a parameter write whatever its Command is. Each
                    // such group therefore needs at least one entry in each list.
                    if (ParameterToExitFirst.Count > 0)
                    {
                        if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterGroupWithMsgAndAction))
                        {
                            switch (((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState)
                            {
                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered:
                                    break;

                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter:
                                    ViewStack.Pop();
                                    ((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
                                    ViewStack.Push(new ParameterGroupWithMsgAndActionViewTypeViewModel() { Parameter = SelectedParameter });
                                    OnPropertyChanged("IsOkButtonVisible");
                                    ParameterGroupWithMsgAndAction par = SelectedParameter as ParameterGroupWithMsgAndAction;
                                    if (par != null)
                                    {

                                        // The enter write runs after the message view has been
                                        // replaced by the group view, using the same ushort
                                        // parsing rule as ParaAccessWrite.
                                        ParameterFloat writeablePar = new ParameterFloat();
                                        ushort paraId;
                                        bool successfull = true;
                                        successfull &= ushort.TryParse(par.ActionOnEnter[0].ParaId, out paraId);
                                        writeablePar.ParaId = paraId;
                                        successfull &= ushort.TryParse(par.ActionOnEnter[0].SubId, out paraId);
                                        writeablePar.SubId = paraId;
                                        writeablePar.RawValue = par.ActionOnEnter[0].Value;
                                        if (successfull)
                                            KLboxModel.WriteParameterToDevice(writeablePar);


                                    }
                                    break;

                                // Leave message confirmed. ChangeView pushed it with
                                // MessageOnLeaveBack or MessageOnLeaveHome, and that state decides
                                // whether one more view or every view down to home is popped after
                                // the leave write.
                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack:
                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome:
                                    {
                                        ViewStack.Pop();
                                        ParameterGroupWithMsgAndAction leavePar = ParameterToExitFirst.Peek() as ParameterGroupWithMsgAndAction;
                                        if (leavePar != null)
                                        {


                                            ParameterFloat leaveWriteablePar = new ParameterFloat();
                                            ushort leaveParaId;
                                            bool leaveSuccessfull = true;
                                            leaveSuccessfull &= ushort.TryParse(leavePar.ActionOnLeave[0].ParaId, out leaveParaId);
                                            leaveWriteablePar.ParaId = leaveParaId;
                                            leaveSuccessfull &= ushort.TryParse(leavePar.ActionOnLeave[0].SubId, out leaveParaId);
                                            leaveWriteablePar.SubId = leaveParaId;
                                            leaveWriteablePar.RawValue = leavePar.ActionOnLeave[0].Value;
                                            if (leaveSuccessfull)
                                                KLboxModel.WriteParameterToDevice(leaveWriteablePar);

                                        }

                                        if (leavePar.ViewState == ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack)
                                        {
                                            ViewStack.Pop();
                                            SelectedParameter = ViewStack.Peek().Parameter;
                                            ChildrenOfSelectedParameter = null;
                                            if (ViewStack.Count == 1)
                                            {
                                                _selectedParameter = null;
                                                OnPropertyChanged("SelectedParameter");
                                            }

                                        }
                                        if (leavePar.ViewState == ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome)
                                        {
                                            while (ViewStack.Count > 1)
                                            {
                                                PopMenueStack();
                                            }
                                            ChildrenOfSelectedParameter = null;
                                            ParameterGroupsParameter = null;
                                        }
                                        OnPropertyChanged("IsBackButtonVisible");
                                        OnPropertyChanged("IsHomeButtonVisible");
                                        ParameterToExitFirst.Pop();
                                        return;//innerer Block für Rückkehr zufn notwendig
                                    }
                            }
                        }
                    }
                    else
                    {
                        // With no group entry on ParameterToExitFirst, OK pops two views and
                        // selects the parameter of the view now on top, clearing the selection
                        // when home is reached.
                        ViewStack.Pop();
                        ViewStack.Pop();
                        SelectedParameter = ViewStack.Peek().Parameter;
                        ChildrenOfSelectedParameter = null;
                        if (ViewStack.Count == 1)
                        {
                            _selectedParameter = null;
                            OnPropertyChanged("SelectedParameter");
                        }
                        OnPropertyChanged("IsBackButtonVisible");
                        OnPropertyChanged("IsHomeButtonVisible");

                    }
                }

            }

        }

        /// <summary>
        /// Only increment and decrement can be disabled: they need an editable copy whose
        /// CanIncrement or CanDecrement holds. Every other string is enabled.
        /// </summary>
        private bool CanCmdEditParameter(object parameter)
        {
            string param = parameter.ToString();
            if (param.Equals("IncrementTempValue"))
            {
                EditableParameterBase parameterBase = EditParameter as EditableParameterBase;
                if (parameterBase != null)
                {
                    return parameterBase.CanIncrement();
                }
                return false;
            }
            else if (param.Equals("DecrementTempValue"))
            {
                EditableParameterBase parameterBase = EditParameter as EditableParameterBase;
                if (parameterBase != null)
                {
                    return parameterBase.CanDecrement();
                }
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Navigation command. Its parameter string selects the action in ChangeView, and
        /// CanChangeView enables every string.
        /// </summary>
        public ICommand ChangeViewCommand
        {
            get
            {
                if (changeViewCommand == null)
                {
                    changeViewCommand = new RelayCommand(
                        param => ChangeView(param),
                        param => CanChangeView(param)
                        );
                }
                return changeViewCommand;
            }
        }
        /// <summary>
        /// Handles every navigation string. The two auto-search strings are forwarded to the
        /// device. The rest pass through a chain of independent ifs, so DeleteDevice,
        /// StartManualAddr or ChangeName runs its own block and then passes the later tests without
        /// a match. Edit opens the view for the exact type of the selection, the Zp strings open
        /// single-element editors, Back pops one level with per-type exceptions, and Home pops down
        /// to the home view.
        /// </summary>
        private void ChangeView(object parameter)//fängt auch die das Ändern der Ansichten ab
        {

            string param = parameter.ToString();
            // Null unless the copy is an EditableParameterBase. Only the Back step of
            // ParameterInbetriebnahmeAbschluss reads it.
            EditableParameterBase parameterBase = EditParameter as EditableParameterBase;


            // The string itself is sent as ParameterCommand to the auto search parameter; with any
            // other selection it is ignored.
            if (param.Equals("SwitchSearchMode") || param.Equals("DropLastReceivedData"))
            {
                if (SelectedParameter.GetType() == typeof(ParameterKlBoxAutoSuche))
                {
                    ((ParameterKlBoxAutoSuche)SelectedParameter).ParameterCommand = param;
                    KLboxModel.WriteParameterToDevice((ParameterKlBoxAutoSuche)SelectedParameter);
                    OnPropertyChanged("IsOkButtonVisible");
                }
            }
            else
            {
                // DeleteDevice casts without a type test, so it is only valid while a
                // ParameterEnOceanDeviceEdit is selected. The delete is written, the edit view
                // popped and the data stored.
                if (param.Equals("DeleteDevice"))
                {
                    ((ParameterEnOceanDeviceEdit)SelectedParameter).ParameterCommand = param;
                    KLboxModel.WriteParameterToDevice((ParameterEnOceanDeviceEdit)SelectedParameter);
                    PopMenueStack();
                    StoreData();
                    OnPropertyChanged("IsOkButtonVisible");
                }



                // Both sub-views show the selected parameter. Their OK is resolved by the
                // first-view tests in CmdEditParameter and IsOkButtonVisible.
                if (param.Equals("StartManualAddr"))
                {
                    ViewStack.Push(new ParameterKlBoxStartAddrEditViewTypeViewModel() { Parameter = SelectedParameter });
                    OnPropertyChanged("IsOkButtonVisible");
                }
                if (param.Equals("ChangeName"))
                {
                    ViewStack.Push(new ParameterEnOceanNameEditViewTypeViewModel() { Parameter = SelectedParameter });
                    OnPropertyChanged("IsOkButtonVisible");
                }
                if (param.Equals("CheckIfOkButtonVisible"))
                {
                    OnPropertyChanged("IsOkButtonVisible");
                }
                else
                {
                    // Edit pushes a view chosen by the exact type of the selection. The tests are
                    // independent ifs. ParameterVirtualGroupWithAction matches two of them: it
                    // gets its list view from the first and its enter actions from the second.
                    // Types with no test push nothing. Afterwards the children cache is reset so
                    // that the new view lists the members of the selection.
                    if (param.Equals("Edit"))
                    {
                        if (SelectedParameter != null)
                        {
                            if (SelectedParameter.GetType() == typeof(ParameterGroupParameterEditor))
                            {
                                // The parameter editor group only initializes the model's ParaEdit
                                // with the current interface; no view is pushed.
                                KLboxModel.ParaEdit.Initialize(KLboxModel.ParaInterface, null);
                            }
                            if (SelectedParameter.GetType() == typeof(ReadOnlyParameterEnOceanDeviceStatus))
                                ViewStack.Push(new ReadOnlyParameterEnOceanDeviceStatusViewTypeViewModel() { Parameter = SelectedParameter });

                            // The completion sequence of the original restarts on its first page,
                            // Auswahl, each time it is opened.
                            if (SelectedParameter.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                            {
                                ((ParameterInbetriebnahmeAbschluss)SelectedParameter).ViewState = InbetriebnahmeViewState.InbetriebnahmeViewState_Auswahl;
                                ViewStack.Push(new ParameterInbetriebnahmeAbschlussViewTypeViewModel() { Parameter = SelectedParameter });
                            }
                            if (SelectedParameter.GetType() == typeof(ParameterKlBoxAutoSuche))
                            {
                                ((ParameterKlBoxAutoSuche)SelectedParameter).InputValue = ((ParameterKlBoxAutoSuche)SelectedParameter).StartAddrString;
                                // The search view opens with its input primed with the current
                                // start address text.
                                ViewStack.Push(new ParameterKlBoxAutoSucheViewTypeViewModel() { Parameter = SelectedParameter });
                            }
                            if (SelectedParameter.GetType() == typeof(ParameterEnOceanDeviceEdit))
                                ViewStack.Push(new ParameterEnOceanDeviceEditViewTypeViewModel() { Parameter = SelectedParameter });

                            if (SelectedParameter.GetType() == typeof(ParameterCodeInput))
                                ViewStack.Push(new ParameterCodeInputViewTypeViewModel() { Parameter = SelectedParameter });




                            if (SelectedParameter.GetType() == typeof(ParameterHomeLeftGroup))
                                ViewStack.Push(new ParameterGroupViewTypeViewModel() { Parameter = SelectedParameter });
                            if (SelectedParameter.GetType() == typeof(ParameterHomeRightGroup))
                                ViewStack.Push(new ParameterGroupViewTypeViewModel() { Parameter = SelectedParameter });
                            if (SelectedParameter.GetType() == typeof(ParameterGroup))
                                ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });
                            if (SelectedParameter.GetType() == typeof(ParameterVirtualGroup))
                                ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });
                            if (SelectedParameter.GetType() == typeof(ParameterVirtualGroupWithAction))
                                ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });

                            // With the enabled style the group opens directly. Otherwise a message
                            // view is shown, and OK on it, in CmdEditParameter, replaces the
                            // message with the group view.
                            if (SelectedParameter.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled))
                            {
                                if (SelectedParameter.IsElementEnabledStyle)
                                    ViewStack.Push(new ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel() { Parameter = SelectedParameter });
                                else
                                {
                                    ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                    OnPropertyChanged("IsOkButtonVisible");
                                    OnPropertyChanged("IsHomeButtonVisible");
                                }

                            }
                            // ShowMessage decides whether a message comes before the state editor.
                            // Without one, the editor opens directly with the current state
                            // preselected.
                            if (SelectedParameter.GetType() == typeof(ParameterMultiStateWithEnterMsg))
                            {
                                if (((ParameterMultiStateWithEnterMsg)SelectedParameter).ShowMessage())
                                {
                                    ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                    OnPropertyChanged("IsOkButtonVisible");
                                    OnPropertyChanged("IsHomeButtonVisible");
                                }
                                else
                                {
                                    SelectedValueString = ((ParameterMultiState)SelectedParameter).ActualState();
                                    ViewStack.Push(new ParameterMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                                }
                            }

                            if (SelectedParameter.GetType() == typeof(ParameterSingleError))
                                ViewStack.Push(new ParameterSingleErrorViewTypeViewModel() { Parameter = SelectedParameter });


                            // Entering a message-and-action group only shows the entry message and
                            // records the group on ParameterToExitFirst. The enter write happens
                            // when that message is confirmed.
                            if (SelectedParameter.GetType() == typeof(ParameterGroupWithMsgAndAction))
                            {
                                ((ParameterGroupWithMsgAndAction)SelectedParameter).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter;
                                ParameterToExitFirst.Push(SelectedParameter);
                                ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                OnPropertyChanged("IsOkButtonVisible");
                                OnPropertyChanged("IsHomeButtonVisible");
                            }

                            // Action groups run their enter actions at once. The group is first
                            // recorded and its list view pushed, so Back and Home later find it on
                            // top of ParameterToExitFirst.
                            if (SelectedParameter.GetType() == typeof(ParameterGroupWithAction))
                            {
                                ((ParameterGroupWithAction)SelectedParameter).ViewState = ParameterGroupWithAction.ViewState_e.ViewState_GroupEntered;
                                ParameterToExitFirst.Push(SelectedParameter);
                                ParameterGroupWithAction par = SelectedParameter as ParameterGroupWithAction;
                                ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });
                                if (par != null)
                                {
                                    foreach (var action in par.ActionOnEnter)
                                    {
                                        switch (action.Command)
                                        {
                                            case ("ParaAccessWrite"):
                                                ParameterFloat writeablePar = new ParameterFloat();
                                                ushort paraId;
                                                bool successfull = true;
                                                successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                writeablePar.ParaId = paraId;
                                                successfull &= ushort.TryParse(action.SubId, out paraId);
                                                writeablePar.SubId = paraId;
                                                writeablePar.RawValue = action.Value;

                                                if (successfull)
                                                    KLboxModel.WriteParameterToDevice(writeablePar);
                                                break;

                                            case ("ConnectDevice"):
                                                HERMESParaInterface HeSPPara = new HERMESParaInterface();
                                                byte SerialInterfaceConnectAddr;
                                                byte.TryParse(action.ConnectAddr, out SerialInterfaceConnectAddr);
                                                if (KLboxModel.SerialInterfacePortString != string.Empty)
                                                    if (HeSPPara.HeSpV2LookForDevices(KLboxModel.SerialInterfacePortString, SerialInterfaceConnectAddr, SerialInterfaceConnectAddr, true, true) > 0)
                                                        if (HeSPPara.Devices.Count > 0)
                                                            KLboxModel.InitializeHespDevice(HeSPPara, HeSPPara.Devices[0]);


                                                break;
                                        }
                                    }

                                }
                                OnPropertyChanged("IsOkButtonVisible");
                                OnPropertyChanged("IsHomeButtonVisible");
                            }

                            // The virtual variant gets its list view from the earlier test; here
                            // it only sets its state, records its exit entry and runs its enter
                            // actions.
                            if (SelectedParameter.GetType() == typeof(ParameterVirtualGroupWithAction))
                            {
                                ((ParameterVirtualGroupWithAction)SelectedParameter).ViewState = ParameterVirtualGroupWithAction.ViewState_e.ViewState_GroupEntered;
                                ParameterToExitFirst.Push(SelectedParameter);
                                ParameterVirtualGroupWithAction par = SelectedParameter as ParameterVirtualGroupWithAction;
                                if (par != null)
                                {
                                    foreach (var action in par.ActionOnEnter)
                                    {
                                        switch (action.Command)
                                        {
                                            case ("ParaAccessWrite"):
                                                ParameterFloat writeablePar = new ParameterFloat();
                                                ushort paraId;
                                                bool successfull = true;
                                                successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                writeablePar.ParaId = paraId;
                                                successfull &= ushort.TryParse(action.SubId, out paraId);
                                                writeablePar.SubId = paraId;
                                                writeablePar.RawValue = action.Value;

                                                if (successfull)
                                                    KLboxModel.WriteParameterToDevice(writeablePar);
                                                break;

                                            case ("ConnectDevice"):
                                                HERMESParaInterface HeSPPara = new HERMESParaInterface();
                                                byte SerialInterfaceConnectAddr;
                                                byte.TryParse(action.ConnectAddr, out SerialInterfaceConnectAddr);
                                                if (KLboxModel.SerialInterfacePortString != string.Empty)
                                                    if (HeSPPara.HeSpV2LookForDevices(KLboxModel.SerialInterfacePortString, SerialInterfaceConnectAddr, SerialInterfaceConnectAddr, true, true) > 0)
                                                        if (HeSPPara.Devices.Count > 0)
                                                            KLboxModel.InitializeHespDevice(HeSPPara, HeSPPara.Devices[0]);


                                                break;
                                        }
                                    }

                                }
                                OnPropertyChanged("IsOkButtonVisible");
                                OnPropertyChanged("IsHomeButtonVisible");
                            }
                            // A read-only virtual item opens a list view only when it is flagged
                            // as a virtual group.
                            if (SelectedParameter.GetType() == typeof(ReadOnlyParameterVirtual) && SelectedParameter.IsVirtualGroup)
                                ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });


                            if (SelectedParameter.GetType() == typeof(ReadOnlyParameterFloat))
                                ViewStack.Push(new ParameterShowViewTypeViewModel() { Parameter = SelectedParameter });

                            if (SelectedParameter.GetType() == typeof(ReadOnlyParameterMultiState))
                                ViewStack.Push(new ParameterShowViewTypeViewModel() { Parameter = SelectedParameter });

                            if (SelectedParameter.GetType() == typeof(ParameterFloat))
                                ViewStack.Push(new ParameterStringValueEditViewTypeViewModel() { Parameter = SelectedParameter });

                            if (SelectedParameter.GetType() == typeof(ParameterVirtualFloat))
                                ViewStack.Push(new ParameterEditViewTypeViewModel() { Parameter = SelectedParameter });

                            if (SelectedParameter.GetType() == typeof(ParameterFloatWithMinMaxDependency))
                                ViewStack.Push(new ParameterEditViewTypeViewModel() { Parameter = SelectedParameter });

                            if (SelectedParameter.GetType() == typeof(ParameterBinary))
                                ViewStack.Push(new ParameterEditViewTypeViewModel() { Parameter = SelectedParameter });

                            // The string editor works on the original's SelectedValue, seeded with
                            // the current value; OK then writes the original.
                            if (SelectedParameter.GetType() == typeof(ParameterString))
                            {
                                ((ParameterString)SelectedParameter).SelectedValue = ((ParameterString)SelectedParameter).Value;
                                ViewStack.Push(new ParameterStringEditViewTypeViewModel() { Parameter = SelectedParameter });
                            }


                            if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleEdit))
                                ViewStack.Push(new ParameterZp_KlappeDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                            if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleShow))
                                ViewStack.Push(new ParameterZp_KlappeSingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                            // Copy schedules restart on source day selection on both the original
                            // and the copy, since OK tests the copy's state and Back the
                            // original's. EditParameter must already be the copy of this parameter
                            // for the cast to hold.
                            if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleCopy))
                            {
                                ((ParameterKlappeScheduleCopy)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                                ((ParameterKlappeScheduleCopy)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                                ViewStack.Push(new ParameterZp_KlappeCopySingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleEdit))
                                ViewStack.Push(new ParameterZp_LuftDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                            if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleShow))
                                ViewStack.Push(new ParameterZp_LuftSingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                            if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleCopy))
                            {
                                ((ParameterLuftScheduleCopy)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                                ((ParameterLuftScheduleCopy)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                                ViewStack.Push(new ParameterZp_LuftCopySingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            // The switch test acts at once: the original is written if
                            // CanSwitchState allows it, and no view is pushed.
                            if (SelectedParameter.GetType() == typeof(ParameterSchalttest))
                            {
                                EditableParameterBase schalttestParameter = SelectedParameter as EditableParameterBase;
                                if (schalttestParameter != null)
                                {
                                    if (((ParameterSchalttest)schalttestParameter).CanSwitchState())
                                        KLboxModel.WriteParameterToDevice(schalttestParameter);
                                }
                            }



                            if (SelectedParameter.GetType() == typeof(ParameterMultiState))
                            {
                                SelectedValueString = ((ParameterMultiState)SelectedParameter).ActualState();
                                ViewStack.Push(new ParameterMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            if (SelectedParameter.GetType() == typeof(ParameterVirtualMultiState))
                            {
                                SelectedValueString = ((ParameterVirtualMultiState)SelectedParameter).ActualState();
                                ViewStack.Push(new ParameterVirtualMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            if (SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateBetriebsart))
                            {
                                SelectedValueString = ((ParameterVirtualMultiStateBetriebsart)SelectedParameter).ActualState();
                                ViewStack.Push(new ParameterVirtualMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            if (SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateWithConfirmation))
                            {
                                SelectedValueString = ((ParameterVirtualMultiStateWithConfirmation)SelectedParameter).ActualState();
                                ViewStack.Push(new ParameterVirtualMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            // A dataset preselects its first state, so ParameterStates must not be
                            // empty.
                            if (SelectedParameter.GetType() == typeof(ParameterDataset))
                            {
                                SelectedValueString = ((ParameterDataset)SelectedParameter).ParameterStates[0];
                                ViewStack.Push(new ParameterDatasetViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            // The time editor starts at the computer's current time of day, not at
                            // the device's value.
                            if (SelectedParameter.GetType() == typeof(ParameterTime))
                            {
                                ((ParameterTime)SelectedParameter).SelectedTime = System.DateTime.Now.TimeOfDay;
                                ViewStack.Push(new ParameterTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                            }

                            if (SelectedParameter.GetType() == typeof(ParameterDate))
                                ViewStack.Push(new ParameterDateEditViewTypeViewModel() { Parameter = SelectedParameter });

                            if (SelectedParameter.GetType() == typeof(ParameterIpAdr))
                                ViewStack.Push(new ParameterIpAdrEditViewTypeViewModel() { Parameter = SelectedParameter });



                            // Assigning null through the setter both resets the children list and
                            // announces the change.
                            ChildrenOfSelectedParameter = null;
                        }
                        OnPropertyChanged("IsBackButtonVisible");
                        OnPropertyChanged("IsHomeButtonVisible");
                    }

                    // Each Zp string picks one element of the day being edited. It records the
                    // element type on the shared working object, moves the copy to
                    // EDIT_SINGLE_VALUE and pushes the time or step editor. EditParameter must be
                    // the copy of the matching schedule type. OK then reaches the single-value
                    // branch of CmdEditParameter.
                    if (param.Equals("ZpKlappeEditStartSeg1"))
                    {
                        SelectedZpKlappe.SelectedElementType = ZpKlappeSelectedElementType.StartZeitSeg1;
                        ((ParameterKlappeScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_KlappeTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpKlappeEditStartSeg2"))
                    {
                        SelectedZpKlappe.SelectedElementType = ZpKlappeSelectedElementType.StartZeitSeg2;
                        ((ParameterKlappeScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_KlappeTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    if (param.Equals("ZpKlappeEditLuftstufeSeg1"))
                    {
                        SelectedZpKlappe.SelectedElementType = ZpKlappeSelectedElementType.StufeSeg1;
                        ((ParameterKlappeScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_KlappeStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpKlappeEditLuftstufeSeg2"))
                    {
                        SelectedZpKlappe.SelectedElementType = ZpKlappeSelectedElementType.StufeSeg2;
                        ((ParameterKlappeScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_KlappeStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    // Luft days have six time elements and six step elements, each with its own
                    // string.
                    if (param.Equals("ZpLuftEditStartSeg1"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg1;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpLuftEditStartSeg2"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg2;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpLuftEditStartSeg3"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg3;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpLuftEditStartSeg4"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg4;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpLuftEditStartSeg5"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg5;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpLuftEditStartSeg6"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg6;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    if (param.Equals("ZpLuftEditLuftstufeSeg1"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StufeSeg1;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (param.Equals("ZpLuftEditLuftstufeSeg2"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StufeSeg2;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    if (param.Equals("ZpLuftEditLuftstufeSeg3"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StufeSeg3;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    if (param.Equals("ZpLuftEditLuftstufeSeg4"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StufeSeg4;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    if (param.Equals("ZpLuftEditLuftstufeSeg5"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StufeSeg5;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    if (param.Equals("ZpLuftEditLuftstufeSeg6"))
                    {
                        SelectedZpLuft.SelectedElementType = ZpLuftSelectedElementType.StufeSeg6;
                        ((ParameterLuftScheduleEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                        ViewStack.Push(new ParameterZp_LuftStufeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }


                    // Back pops one view, with type-specific steps handled first. Edit schedules
                    // in EDIT_VALUES return to day selection and pop only the edit view. Copy and
                    // show schedules reset their state and then fall through to the normal pop.
                    // The completion sequence steps back one page, without popping, while above
                    // its first page.
                    if (param.Equals("Back"))
                    {
                        if (SelectedParameter != null)
                        {
                            if ((SelectedParameter.GetType() == typeof(ParameterKlappeScheduleEdit)))
                            {
                                // Only the original is reset here; the copy keeps the state it
                                // had.
                                if (((ParameterKlappeScheduleEdit)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                                {
                                    ((ParameterKlappeScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                                    PopMenueStack();
                                    return;
                                }
                            }

                            if ((SelectedParameter.GetType() == typeof(ParameterKlappeScheduleCopy)))
                            {
                                // Back from the target day selection returns the original to
                                // source selection, and the normal pop below removes the target
                                // view.
                                if (((ParameterKlappeScheduleCopy)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION)
                                    ((ParameterKlappeScheduleCopy)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                            }

                            if ((SelectedParameter.GetType() == typeof(ParameterKlappeScheduleShow)))
                            {
                                if (((ParameterKlappeScheduleShow)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                                {
                                    ((ParameterKlappeScheduleShow)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                                }
                            }

                            if ((SelectedParameter.GetType() == typeof(ParameterLuftScheduleEdit)))
                            {
                                if (((ParameterLuftScheduleEdit)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                                {
                                    ((ParameterLuftScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                                    PopMenueStack();
                                    return;
                                }
                            }

                            if ((SelectedParameter.GetType() == typeof(ParameterLuftScheduleCopy)))
                            {
                                if (((ParameterLuftScheduleCopy)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION)
                                    ((ParameterLuftScheduleCopy)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                            }

                            if ((SelectedParameter.GetType() == typeof(ParameterLuftScheduleShow)))
                            {
                                if (((ParameterLuftScheduleShow)SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                                {
                                    ((ParameterLuftScheduleShow)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                                }
                            }

                            // The completion sequence uses the copy's state, matching the OK
                            // branch that advances it.
                            if ((SelectedParameter.GetType() == typeof(ParameterInbetriebnahmeAbschluss)))
                            {
                                if (parameterBase != null)
                                {
                                    if (((ParameterInbetriebnahmeAbschluss)parameterBase).ViewState > InbetriebnahmeViewState.InbetriebnahmeViewState_Auswahl)
                                    {
                                        ((ParameterInbetriebnahmeAbschluss)parameterBase).ViewState--;
                                        return;
                                    }
                                }
                            }

                            // Inside an entered group, the top of ParameterToExitFirst decides
                            // Back, and each of these branches ends with a return, so the normal
                            // pop below is skipped.
                            if (ParameterToExitFirst.Count > 0)
                            {
                                if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterGroupWithAction))
                                {
                                    // Leave actions run only when the selection is a
                                    // ParameterGroupWithAction, that is when Back leaves a group's
                                    // own list. From a deeper view Back just pops, and the group
                                    // stays recorded.
                                    ParameterGroupWithAction par = SelectedParameter as ParameterGroupWithAction;
                                    if (par != null)
                                    {
                                        foreach (var action in par.ActionOnLeave)
                                        {
                                            switch (action.Command)
                                            {
                                                case ("ParaAccessWrite"):
                                                    ParameterFloat writeablePar = new ParameterFloat();
                                                    ushort paraId;
                                                    bool successfull = true;
                                                    successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                    writeablePar.ParaId = paraId;
                                                    successfull &= ushort.TryParse(action.SubId, out paraId);
                                                    writeablePar.SubId = paraId;
                                                    writeablePar.RawValue = action.Value;

                                                    if (successfull)
                                                        KLboxModel.WriteParameterToDevice(writeablePar);
                                                    break;

                                                case ("DisconnectDevice"):
                                                    if (KLboxModel.SerialParaInterface != null)
                                                        KLboxModel.SerialParaInterface.ShutDown();
                                                    KLboxModel.DeInitializeHespDevice();
                                                    break;
                                            }
                                        }

                                        // The exit entry is popped together with the group's view,
                                        // after its leave actions.
                                        PopMenueStack();
                                        ParameterToExitFirst.Pop();
                                    }
                                    else
                                        PopMenueStack();

                                    ChildrenOfSelectedParameter = null;
                                    if (ViewStack.Count == 1)
                                    {
                                        _selectedParameter = null;
                                        OnPropertyChanged("SelectedParameter");
                                    }
                                    OnPropertyChanged("IsOkButtonVisible");
                                    OnPropertyChanged("IsBackButtonVisible");
                                    OnPropertyChanged("IsHomeButtonVisible");
                                    return;
                                }
                                if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterVirtualGroupWithAction))
                                {
                                    {
                                        // Unlike the branch above, the view is popped and the exit
                                        // entry removed even when the selection is not the group;
                                        // the leave actions still run only when it is.
                                        ParameterVirtualGroupWithAction par = SelectedParameter as ParameterVirtualGroupWithAction;
                                        if (par != null)
                                        {
                                            foreach (var action in par.ActionOnLeave)
                                            {
                                                switch (action.Command)
                                                {
                                                    case ("ParaAccessWrite"):
                                                        ParameterFloat writeablePar = new ParameterFloat();
                                                        ushort paraId;
                                                        bool successfull = true;
                                                        successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                        writeablePar.ParaId = paraId;
                                                        successfull &= ushort.TryParse(action.SubId, out paraId);
                                                        writeablePar.SubId = paraId;
                                                        writeablePar.RawValue = action.Value;

                                                        if (successfull)
                                                            KLboxModel.WriteParameterToDevice(writeablePar);
                                                        break;

                                                    case ("DisconnectDevice"):
                                                        if (KLboxModel.SerialParaInterface != null)
                                                            KLboxModel.SerialParaInterface.ShutDown();
                                                        KLboxModel.DeInitializeHespDevice();
                                                        break;
                                                }
                                            }
                                        }

                                        ViewStack.Pop();
                                        SelectedParameter = ViewStack.Peek().Parameter;
                                        ChildrenOfSelectedParameter = null;
                                        if (ViewStack.Count == 1)
                                        {
                                            _selectedParameter = null;
                                            OnPropertyChanged("SelectedParameter");
                                        }
                                        OnPropertyChanged("IsOkButtonVisible");
                                        OnPropertyChanged("IsBackButtonVisible");
                                        OnPropertyChanged("IsHomeButtonVisible");
                                        ParameterToExitFirst.Pop();
                                        return;
                                    }
                                }

                                if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterGroupWithMsgAndAction))
                                {
                                    switch (((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState)
                                    {
                                        // The first Back inside the group does not leave it. The
                                        // group becomes the selection, is marked
                                        // MessageOnLeaveBack and its leave message is pushed; OK
                                        // on that message then leaves through CmdEditParameter.
                                        case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered:
                                            {
                                                ((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack;
                                                SelectedParameter = ParameterToExitFirst.Peek();
                                                ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                                OnPropertyChanged("IsOkButtonVisible");
                                                OnPropertyChanged("IsHomeButtonVisible");
                                                return;
                                            }
                                        // Back on the entry message falls through to the normal
                                        // pop and keeps the group's exit entry.
                                        case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter:
                                            break;
                                        // Back on a leave message cancels leaving: the group is
                                        // re-entered and the message popped off its view.
                                        case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack:
                                        case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome:
                                            ((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
                                            PopMenueStack();
                                            OnPropertyChanged("IsOkButtonVisible");
                                            OnPropertyChanged("IsHomeButtonVisible");
                                            return;


                                    }
                                }
                            }

                        }
                        // Normal Back: pop one view, rebuild the children and clear the selection
                        // when home is reached.
                        PopMenueStack();
                        ChildrenOfSelectedParameter = null;
                        if (ViewStack.Count == 1)
                        {
                            _selectedParameter = null;
                            OnPropertyChanged("SelectedParameter");
                        }
                        OnPropertyChanged("IsOkButtonVisible");
                        OnPropertyChanged("IsBackButtonVisible");
                        OnPropertyChanged("IsHomeButtonVisible");

                    }
                    // Home requires a selection. Edit schedules first clear their selection and
                    // return to day selection. An entered group on top of ParameterToExitFirst
                    // gets its leave handling, after which every view is popped down to home.
                    if (param.Equals("Home"))
                    {
                        if (SelectedParameter.GetType() == typeof(ParameterKlappeScheduleEdit))
                            ((ParameterKlappeScheduleEdit)SelectedParameter).ClearSelection();
                        if (SelectedParameter.GetType() == typeof(ParameterLuftScheduleEdit))
                            ((ParameterLuftScheduleEdit)SelectedParameter).ClearSelection();
                        // The schedule (edit or show) returns to day selection, as Back does.
                        if (SelectedParameter is ParameterKlappeScheduleEdit)
                            ((ParameterKlappeScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
                        if (SelectedParameter is ParameterLuftScheduleEdit)
                            ((ParameterLuftScheduleEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;

                        if (ParameterToExitFirst.Count > 0)
                        {
                            // Only the top entry is handled: its own leave actions run and it is
                            // popped, so an action group entered below it stays recorded.
                            if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterGroupWithAction))
                            {
                                ParameterGroupWithAction par = ParameterToExitFirst.Peek() as ParameterGroupWithAction;
                                if (par != null)
                                {
                                    foreach (var action in par.ActionOnLeave)
                                    {
                                        switch (action.Command)
                                        {
                                            case ("ParaAccessWrite"):
                                                ParameterFloat writeablePar = new ParameterFloat();
                                                ushort paraId;
                                                bool successfull = true;
                                                successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                writeablePar.ParaId = paraId;
                                                successfull &= ushort.TryParse(action.SubId, out paraId);
                                                writeablePar.SubId = paraId;
                                                writeablePar.RawValue = action.Value;

                                                if (successfull)
                                                    KLboxModel.WriteParameterToDevice(writeablePar);
                                                break;

                                            case ("DisconnectDevice"):
                                                if (KLboxModel.SerialParaInterface != null)
                                                    KLboxModel.SerialParaInterface.ShutDown();
                                                KLboxModel.DeInitializeHespDevice();
                                                break;
                                        }
                                    }
                                }
                                while (ViewStack.Count > 1)
                                {
                                    PopMenueStack();
                                }
                                ChildrenOfSelectedParameter = null;
                                ParameterGroupsParameter = null;
                                OnPropertyChanged("IsOkButtonVisible");
                                OnPropertyChanged("IsBackButtonVisible");
                                OnPropertyChanged("IsHomeButtonVisible");
                                ParameterToExitFirst.Pop();

                            }
                            else if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterVirtualGroupWithAction))
                            {
                                // For the virtual variant the leave actions come from the
                                // selection, so they run only when the group itself is selected;
                                // the exit entry is popped in either case.
                                ParameterVirtualGroupWithAction par = SelectedParameter as ParameterVirtualGroupWithAction;
                                if (par != null)
                                {
                                    foreach (var action in par.ActionOnLeave)
                                    {
                                        switch (action.Command)
                                        {
                                            case ("ParaAccessWrite"):
                                                ParameterFloat writeablePar = new ParameterFloat();
                                                ushort paraId;
                                                bool successfull = true;
                                                successfull &= ushort.TryParse(action.ParaId, out paraId);
                                                writeablePar.ParaId = paraId;
                                                successfull &= ushort.TryParse(action.SubId, out paraId);
                                                writeablePar.SubId = paraId;
                                                writeablePar.RawValue = action.Value;

                                                if (successfull)
                                                    KLboxModel.WriteParameterToDevice(writeablePar);
                                                break;

                                            case ("DisconnectDevice"):
                                                if (KLboxModel.SerialParaInterface != null)
                                                    KLboxModel.SerialParaInterface.ShutDown();
                                                KLboxModel.DeInitializeHespDevice();
                                                break;
                                        }
                                    }
                                }

                                while (ViewStack.Count > 1)
                                {
                                    PopMenueStack();
                                }
                                ChildrenOfSelectedParameter = null;
                                ParameterGroupsParameter = null;
                                OnPropertyChanged("IsOkButtonVisible");
                                OnPropertyChanged("IsBackButtonVisible");
                                OnPropertyChanged("IsHomeButtonVisible");
                                ParameterToExitFirst.Pop();

                            }
                            else if (ParameterToExitFirst.Peek().GetType() == typeof(ParameterGroupWithMsgAndAction))
                            {
                                switch (((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState)
                                {
                                    // The first Home inside the group shows its leave message,
                                    // marked MessageOnLeaveHome. OK on that message then pops down
                                    // to home in CmdEditParameter.
                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered:
                                        {
                                            ((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome;
                                            SelectedParameter = ParameterToExitFirst.Peek();
                                            ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                            OnPropertyChanged("IsOkButtonVisible");
                                            OnPropertyChanged("IsHomeButtonVisible");
                                            return;
                                        }
                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter:
                                        break;
                                    // Home while a leave message is shown re-enters the group by
                                    // pushing its view again on top of the message.
                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack:
                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome:
                                        ((ParameterGroupWithMsgAndAction)ParameterToExitFirst.Peek()).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
                                        ViewStack.Push(new ParameterGroupWithMsgAndActionViewTypeViewModel() { Parameter = ParameterToExitFirst.Peek() });
                                        OnPropertyChanged("IsOkButtonVisible");
                                        OnPropertyChanged("IsHomeButtonVisible");
                                        return;

                                }
                            }
                        }
                        // Reached with no entered group, or after the action group branches above.
                        // Popping down to one view leaves only home, and PopMenueStack clears the
                        // selection.
                        while (ViewStack.Count > 1)
                        {
                            PopMenueStack();
                        }
                        ChildrenOfSelectedParameter = null;
                        ParameterGroupsParameter = null;
                        OnPropertyChanged("IsBackButtonVisible");
                        OnPropertyChanged("IsHomeButtonVisible");
                    }
                }
            }
        }

        /// <summary>
        /// Pops one view, never the home view, and takes the selection from the new top view by
        /// writing the field. EditParameter therefore keeps its copy, and null is possible at home.
        /// Home, Group(G), Edit(P) pops to G; Home, Group(G) pops to null.
        /// </summary>
        private void PopMenueStack()
        {
            if (ViewStack.Count > 1)
                ViewStack.Pop();
            if (ViewStack.Count == 1)
                _selectedParameter = null;
            else
                _selectedParameter = ViewStack.Peek().Parameter;
            OnPropertyChanged("SelectedParameter");
            OnPropertyChanged("IsBackButtonVisible");
            OnPropertyChanged("IsHomeButtonVisible");
        }

        /// <summary>
        /// Every navigation string is enabled; Edit and all other strings return true.
        /// </summary>
        private bool CanChangeView(object parameter)
        {
            string param = parameter.ToString();
            if (param.Equals("Edit"))
            {
                return true;
            }
            else
                return true;
        }

        public ICommand ConnectCommand
        {
            get
            {
                if (connectCommand == null)
                {
                    connectCommand = new RelayCommand(
                        param => Connect(param),
                        param => CanConnect(param)
                        );
                }
                return connectCommand;
            }
        }

        /// <summary>
        /// Searches devices on the chosen interface, classifies them by name, loads the content of
        /// the supported one and removes the connection view. If no device is found at all, nothing
        /// else changes.
        /// </summary>
        private void Connect(object parameter)
        {
            HERMESParaInterface paraInt = new HERMESParaInterface();
            string param = parameter.ToString();
            if (param.Equals("USB"))
            {
                // USB runs two searches with different identifiers into the same interface, so
                // devices from both searches add up.
                paraInt.UsbLookForDevices(0x24A8, -1);
                paraInt.UsbLookForDevices(0x1252, -1);
            }
            // Serial makes up to four passes over all port names, probing address 1 only. Both the
            // port loop and the pass loop stop as soon as a device is found. With two silent
            // ports, eight probes run.
            if (param.Equals("HESPV2"))
            {
                int counter = 4;

                string[] serialports = SerialPort.GetPortNames();
                while (counter > 0)
                {
                    if(serialports != null)
                    {
                        foreach (string sport in serialports)
                        {
                            paraInt.HeSpV2LookForDevices(sport,1,1,true,false );
                            if (paraInt.Devices.Count > 0)
                            {
                                break;
                            }
                        }
                    }
                    counter--;
                    if (paraInt.Devices.Count > 0)
                    {
                         break;
                    }
                }
            }

            if (paraInt.Devices.Count > 0)
            {

                Device KLboxDev = null;
                Device EnOceanDev = null;
                Device KLboxBoxSrc = null;
                Device KL100 = null;
                Device KL_LT_DacFlash = null;
                // Each device is initialized, serial ones with the second flag true, then
                // classified by name substring in the order shown. A later device of the same kind
                // replaces an earlier one.
                foreach (var device in paraInt.Devices)
                {
                    if (device.ConnectionType == Device.CommInterfaceType.Serial)
                        device.DeviceInitialize(true, true);
                    else
                        device.DeviceInitialize(true, false);

                    if (device.Name.Contains("Aon LT"))
                        EnOceanDev = device;
                    else
                        if (device.Name.Contains("Box"))//BoxTemp Oberfläche
                            KLboxBoxSrc = device;
                        else
                            if (device.Name.Contains("MultiZoneBox"))//BoxTemp Oberfläche
                                KLboxBoxSrc = device;
                            else
                                if (device.Name.Contains("FlatBox"))//BoxTemp Oberfläche
                                    KLboxBoxSrc = device;
                                else
                                   if (device.Name.Contains("EVVIVO-100"))
                                        KL100 = device;
                                    else
                                        if (device.Name.Contains("EVVIVO-LT"))
                                            KL_LT_DacFlash = device;


                }

                // A Box device gets an error box, and no model is loaded in this branch.
                if (KLboxBoxSrc != null)
                    System.Windows.Forms.MessageBox.Show("Zugang nicht möglich.", "Fehler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                else
                    if (EnOceanDev != null)
                {
                    // Each supported device loads its own content directory into a new model and
                    // attaches the connection-lost and upload-progress handlers. The blocks run in
                    // order, so with both EVVIVO-100 and EVVIVO-LT present, the LT model and
                    // device are used.
                    KLboxDev = EnOceanDev;
                    KLboxModel = KLboxInbetriebnahme.Model.Model.ReadFromDir("ControllerContent");
                    KLboxModel.OnDeviceConnectionLost = new System.EventHandler(this.DeviceConnectionLost);
                    KLboxModel.OnFactoryDatasetUploadProgressChange = new System.EventHandler(this.FactorySettingsUploadProgressChange);
                }
                if (KL100 != null)
                {
                    KLboxDev = KL100;
                    KLboxModel = KLboxInbetriebnahme.Model.Model.ReadFromDir("KL100Content");
                    KLboxModel.OnDeviceConnectionLost = new System.EventHandler(this.DeviceConnectionLost);
                    KLboxModel.OnFactoryDatasetUploadProgressChange = new System.EventHandler(this.FactorySettingsUploadProgressChange);
                }

                if (KL_LT_DacFlash != null)
                {
                    KLboxDev = KL_LT_DacFlash;
                    KLboxModel = KLboxInbetriebnahme.Model.Model.ReadFromDir("ControllerContentGen2");
                    KLboxModel.OnDeviceConnectionLost = new System.EventHandler(this.DeviceConnectionLost);
                    KLboxModel.OnFactoryDatasetUploadProgressChange = new System.EventHandler(this.FactorySettingsUploadProgressChange);
                }



                // Popping the connection view leaves home on top. The documentation parameters are
                // added and the chosen serial port is stored before Initialize hands over the
                // interface and the device.
                if (KLboxDev != null)
                {
                    ViewStack.Pop();
                    OnPropertyChanged("IsBackButtonVisible");
                    OnPropertyChanged("IsHomeButtonVisible");
                    KLboxModel = KLboxInbetriebnahme.Model.Model.AddDokumentationParameter(KLboxModel, "Dokumentation");
                    KLboxModel.SerialInterfacePortString = SelectedSerialPort;
                    KLboxModel.Initialize(paraInt, KLboxDev);//Model update
                    

                }
                else
                    paraInt.ShutDown();

                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// Every connect string is enabled.
        /// </summary>
        private bool CanConnect(object parameter)
        {
            string param = parameter.ToString();
            if (param.Equals("USB"))
            {
                return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Serial ports of this computer, offered for the accessory devices.
        /// </summary>
        public string[] SerialPortNames
        {
            // Queried anew on each read, so a port added later appears once the view reads the
            // list again.
            get
            {
                return SerialPort.GetPortNames();
            }
        }

        /// <summary>
        /// The serial port chosen in the view; Save hands it to the model.
        /// </summary>
        public string SelectedSerialPort { get; set; }

        public ICommand SerialInputCommand
        {
            get
            {
                if (serialInputCommand == null)
                {
                    serialInputCommand = new RelayCommand(
                        param => InputSerialCMD(param),
                        param => true
                        );
                }
                return serialInputCommand;
            }
        }

        /// <summary>
        /// Other strings are ignored. The port stored here is the one ConnectDevice actions search;
        /// Connect also copies it into a newly loaded model.
        /// </summary>
        private void InputSerialCMD(object parameter)
        {
            string param = parameter.ToString();
            if (param.Equals("Save"))
            {
                KLboxModel.SerialInterfacePortString = SelectedSerialPort;
            }
        }

        #endregion

        #region Class USBDeviceInfo
        /// <summary>
        /// Class USBDeviceInfo
        /// </summary>
        private class USBDeviceInfo
        {
            /// <summary>
            /// Holds three strings that are set once in the constructor and cannot be changed
            /// afterwards.
            /// </summary>
            public USBDeviceInfo(string deviceID, string pnpDeviceID,
                string description)
            {
                DeviceID = deviceID;
                PnpDeviceID = pnpDeviceID;
                Description = description;
            }
            public string DeviceID { get; private set; }
            public string PnpDeviceID { get; private set; }
            public string Description { get; private set; }
        }

        #endregion

    }
}
